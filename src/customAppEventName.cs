/// <summary>
/// Groups compile-time string constants naming custom app events: feather use in tutorial and in
/// game, three feather uses, ad watches, friend invites, three score tiers, plus a predefined
/// app-launch event.
/// </summary>
public static class customAppEventName
{
	public const string customAppEvent_FeatherUsedInTutorial = "fb_mobile_feather_tutorial";
	public const string customAppEvent_FeatherUsedInGame = "fb_mobile_feather";
	public const string customAppEvent_AdWatched = "fb_mobile_ad_watched";
	public const string customAppEvent_FeatherUsed3Times = "fb_mobile_feather_x3";
	public const string customAppEvent_FriendInvited = "fb_mobile_friend_invited";
	public const string customAppEvent_ReachedScoreTier1 = "fb_mobile_reached_score_tier_1";
	public const string customAppEvent_ReachedScoreTier2 = "fb_mobile_reached_score_tier_2";
	public const string customAppEvent_ReachedScoreTier3 = "fb_mobile_reached_score_tier_3";

	//predefined event
	public const string customAppEvent_app_launched = "fb_mobile_app_launched";
}
