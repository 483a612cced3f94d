// Own enum (issue 6), from its callers: story stages and worlds, or the backend's event ones.
public enum StageType
{
	Normal,
	Event
}
