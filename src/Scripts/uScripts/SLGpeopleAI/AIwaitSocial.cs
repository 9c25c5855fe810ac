/// <summary>
/// Idles as AIidle does but reports the AIsocial gossip group.
/// </summary>
public class AIwaitSocial : AIidle
{
	public override string getGossipGroupName()
	{
		return "AIsocial";
	}
}
