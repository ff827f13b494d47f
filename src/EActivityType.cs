/// <summary>
/// The game's activities, from puzzles to store, with None as 0.
/// </summary>
public enum EActivityType
{
	None,
	EPrevious,
	EJigsaw,
	ESelectPuzzle,
	EPlayPuzzle,
	EBios,
	EWatchVideos,
	EDressUP,
	EMakeScene,
	EWaterColor,
	EHiddenObject,
	ESpring,
	EPoll,
	EStore
}
