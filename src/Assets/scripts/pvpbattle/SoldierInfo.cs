/// <summary>
/// Plain data for one soldier: people info, type ID and HP.
/// </summary>
public class SoldierInfo {
  public PeopleInfoObject peopleInfoObject;
  public int soldierTypeID;
  public float soldierHP = 1;

  public SoldierInfo(){
  }
}
