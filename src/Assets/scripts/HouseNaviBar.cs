/*
 * Drives the left and right arrows of the house dialog, which step through buildings identified by
 * an integer position code: 0 is the totem, 1 up to the zoo count are zoos, 97 the watchtower, 99
 * the post office, and 100 plus n is house n. show computes both neighbours with checkLeft and
 * checkRight, which skip buildings that checkMovable rejects, and shows an arrow only when its
 * neighbour is movable. move then inserts the neighbour's dialog through the window manager.
 */
using UnityEngine;

public class HouseNaviBar : MonoBehaviour {
	
	private TribalManager tribalManager;
	private WindowManager windowManager;
	private HouseDialogs houseDialogs;

	public int positionID { get; private set; }

	public UIScreenButton leftBtn;
	public UIScreenButton rightBtn;

	/// <summary>
	/// Neighbour codes computed in show and read by move, so move uses whatever show last computed.
	/// </summary>
	private int left;
	private int right;

	public void initialize(TribalManager tribalManager, WindowManager windowManager) 
	{
		this.tribalManager = tribalManager;
		this.windowManager = windowManager;
		this.houseDialogs = transform.parent.GetComponent<HouseDialogs>();

		leftBtn.transform.position = windowManager.left.position + new Vector3(0, -0.2f, -2);
		leftBtn.target = transform;
		leftBtn.methodName = "move";
		// A parameter of 1 marks the left arrow and 0 the right; move compares against 0.5.
		leftBtn.parameter = 1f;
		rightBtn.transform.position = windowManager.right.position+ new Vector3(0, -0.2f, -2);
		rightBtn.target = transform;
		rightBtn.methodName = "move";
		rightBtn.parameter = 0f;
		
		this.hide();
	}
	
	public void show(int positionID)
	{
		this.positionID = positionID;
		
		left = checkLeft(positionID);
		right = checkRight(positionID);

		// At either end of the order, checkRight and checkLeft return a non-movable code, so that
		// arrow is not shown.
		if(checkMovable(left)) leftBtn.show();
		if(checkMovable(right)) rightBtn.show();
	}

	public void hide()
	{
		leftBtn.hide();
		rightBtn.hide();
	}
	
	public void move(float isLeft)
	{
		int targetPos;
		if (isLeft > 0.5F)
			targetPos = left;
		else
			targetPos = right;

		// Maps the position code back to the building it stands for; anything that is not 0, 1 to
		// 96, 97 or 99 is treated as a house at code minus 100.
		if(targetPos == 0)
		{
			windowManager.insert("houseDialogs", new object[]{GameObject.Find("Totem(Clone)").GetComponent<Totem>()});
		}else if(targetPos > 0 && targetPos < 97){
			windowManager.insert("houseDialogs", new object[]{tribalManager.zooManager.zoos.Find(x=>x.positionID == targetPos)});
			
		}else if(targetPos == 99){
			windowManager.insert("houseDialogs", new object[]{GameObject.Find("PostOffice(Clone)").GetComponent<PostOffice>(), (long)-1});
		}else if(targetPos == 97){
			windowManager.insert("houseDialogs", new object[]{GameObject.Find("Watchtower_001(Clone)").GetComponent<Watchtower>()});
		}else{
			windowManager.insert(
				"houseDialogs", 
				new object[]{tribalManager.houseManager.houses.Find(x=>x.positionID == (targetPos - 100))}
			);
		}
		
		houseDialogs.back.turnOn();
	}

    /// <summary>
    /// With 2 zoos and 3 houses the right order runs 99, 102, 101, 100, 0, 98, 1, 2, 97. From 2,
    /// pos becomes 3, which is not movable, so the recursive call gets 4 &gt; 3 and returns 97.
    /// From 97 it returns 3, which is not movable, so that is the end.
    /// </summary>
    int checkRight(int pos)
    {
        if (pos == 0) pos = 98;
        else if (pos == 99) pos = tribalManager.houseManager.houses.Count + 100 - 1; 
		else if (pos == 98) pos = 1;
		else if (pos == 97) pos = 97;
        else if (pos == 100) pos = 0;
        else if (pos > 100)
        {
            pos--;
        }
        else
        {
            pos++;
        }
		
		if(pos == 97) return tribalManager.zooManager.zoos.Count + 1;
		if(pos > tribalManager.zooManager.zoos.Count + 1 && pos < 97) return 97;

        if (checkMovable(pos)) return pos;
        return checkRight(pos);
    }

    /// <summary>
    /// This is the reverse walk: with 3 houses, 100 increments through 101 and 102, and 103 exceeds
    /// 102, so it returns 99. From 99 it returns 104, which is not movable, so that is the end. Zoo
    /// 1 steps to 98, and 98 steps to 0.
    /// </summary>
    int checkLeft(int pos)
    {
        if (pos == 0) pos = 100;
        else if (pos == 99) pos = 99;
        else if (pos == 98) pos = 0;
		else if (pos == 97) pos = tribalManager.zooManager.zoos.Count;
        else if (pos >= 100)
        {
            pos++;
        }
        else if (pos == 1) pos = 98;
        else
        {
            pos--;
        }
		
		if(pos == 99) return tribalManager.houseManager.houses.Count + 100 + 1;
		if(pos > tribalManager.houseManager.houses.Count + 100 - 1) return 99;

        if (checkMovable(pos)) return pos;
        return checkLeft(pos);
    }

    /// <summary>
    /// The totem and codes 97 to 99 are always movable. A zoo code must not exceed the zoo count,
    /// and that zoo needs a dino. A house code minus 100 must be a valid house index, the house
    /// must exist and its profitType must not be 6.
    /// </summary>
    bool checkMovable(int pos)
    {
        //totem
        if (pos == 0)
        {
            return true;
        }
        else if (pos > 0 && pos < 97)//zoo
        {
            if (pos > tribalManager.zooManager.zoos.Count) return false;

            Zoo zoo = tribalManager.zooManager.zoos.Find(x => x.positionID == pos);
            if (zoo.dino != null) return true;
            else  return false;
			
		}else if(pos == 98 || pos == 99 || pos == 97){
			return true;
        }
        else//house
        {
			pos -= 100;
			
            if (pos > tribalManager.houseManager.houses.Count - 1) return false;

            House house = tribalManager.houseManager.houses.Find(x => x.positionID == pos );

            if (house != null && house.profitType != 6) return true;
            else return false;
        }
    }
}
