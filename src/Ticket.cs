// The discount ticket of a promotion's target (a character); its Store
// balance is the number of tickets held, and a used promotion sets it to 0.
public class Ticket
{
	public const string PREFIX = "ticket_";

	public readonly int targetId;
	public readonly string storeId;

	Ticket(int targetId)
	{
		this.targetId = targetId;
		storeId = PREFIX + targetId;
	}

	public static Ticket Get(int targetId)
	{
		return new Ticket(targetId);
	}
}
