//Kinds of requests between friends; the numbers are the ones Request.SetTypeOfRequest(int) reads,
//the names the ones Request.ToString / SetTypeOfRequest(string) save and read.
public enum RequestType
{
	Gift = 1,
	AskForHelp = 2,
	Invite = 3,
	AcceptedAsk = 4
}
