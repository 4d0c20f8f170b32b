using UnityEngine;

//A friend as a sign-in service lists him (Facebook, Google Play, Game Center), before ParseManager matches him
//with a saved player (AddFriendsFromFacebook / Google / GameCentar).
public class FriendsInfo
{
	public string id;
	public string name;
	public string pictureUrl;
	public Sprite sprite;
}
