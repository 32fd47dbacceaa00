/// <summary>
/// Names the game events a table can receive, such as bets, folds, blinds, sit-out changes, winner
/// notices and user-shape updates.
/// </summary>
public enum IncommingMessage {
	StopPlaying,
	Raise,
	ShowHand,
	AllIn,
	Bet,
	Fold,
	Check,
	Call,
	NextPlayer,
	DisableWeel,
	BigBlind,
	SmallBlind,
	Diller,
	SitOut,
	SitBack,
	SitOutNow,
	SitIn,
	Winner,
	StartGame,
	NoMoney,
	EnableUser,
	EnableWeel,
	Gets,
	UpdateUserShape,
	SetUserShape,
	BigBlindIcon,
	SmallBlindIcon
}
