/// <summary>
/// What the social requests share: the share actions that the server counts per member (FBShareInfoObject.type).
/// </summary>
public static class RequestBase
{
	public static class ShareActionType
	{
		public const int link_fb = 1;
	}
}
