// Stand-in for Facebook's MiniJSON (see README.md): the game only names the namespace, so the class has no members.
namespace Facebook.MiniJSON
{
	public static class Json { }
}
