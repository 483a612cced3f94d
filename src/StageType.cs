// The kind of a stage or world: a story one, or one of the backend's events.
public enum StageType
{
	Normal,
	Event
}
