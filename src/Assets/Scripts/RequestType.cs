//Kinds of requests between friends; Request.SetTypeOfRequest(int) reads them numbered from 1, MenuManager.NewCoins
//takes a Gift as the first value (0), the names are the ones Request.ToString / SetTypeOfRequest(string) save and read.
public enum RequestType
{
	Gift = 0,
	AskForHelp = 1,
	Invite = 2,
	AcceptedAsk = 3
}
