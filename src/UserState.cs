/// <summary>
/// Says where a user is and how they take part, from screens to seat states like Fold and AllIn.
/// </summary>
public enum UserState {
	None, 
	StartScreen, 
	Lobby, 
	Room, 
	Play,
	Fold, 
	SitIn, 
	NoMoney, 
	AllIn
}
