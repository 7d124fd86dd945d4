/*
 * Plain data holder for a Facebook user's ID, full name and integer score, exposed through get and
 * set properties.
 */
using Facebook.Unity;

public class FBUser 
{
	string id;
	string fullName;

	int score;


	public FBUser()
	{
	}

	public string ID{ get{ return id;} set{ id = value;} } 
	public string FullName{ get{ return fullName;} set{ fullName = value;} } 
	public int Score{ get{ return score;} set{ score = value;} } 
}
