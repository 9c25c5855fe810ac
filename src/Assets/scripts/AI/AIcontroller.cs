/*
 * Drives one villager's behaviour as a queue of AI component names with parallel durations and
 * parameters, and the head of the queue is the AI attached to the object. setAI replaces the queue
 * and addAI appends to it. nextAI drops the head, but first picks a new entry by personality if
 * nothing else is waiting. Personality comes from a hash of the person's name, while the disgust
 * and tension levels select the mood and steer the choice of gossip. Static helpers supply the
 * random rolls the AI scripts use.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Scripts/AI/AIcontroller")]
public class AIcontroller : MonoBehaviour
{
	/// <summary>
	/// Values index emotionTargetProperties, so their order must match that array's rows.
	/// </summary>
	public enum EmotionTargetType
	{
		home = 0,
		totem = 1,
		dino = 2,
		social = 3,
		excite = 4,
	}

	public enum MoodType
	{
		likeable = 0,
		fulfilled = 1,
		calm = 2,
		sad = 3,
		disgust = 4,
		angry = 5,
		surprise = 6,
		happy = 7,
	}


	public DatabaseManager dbManager {get; private set;}

	private SLGpeople slgPeople;
	/// <summary>
	/// Parallel lists kept equal in length; index 0 is the running AI.
	/// </summary>
	private List<string> aiList = new List<string>();
	private List<float> durations = new List<float>();
	private List<object[]> parameters = new List<object[]>();
	private string lastAI;
	

	public int favorite {get; private set;}
	public int extraversion {get; private set;}
	public int neuroticism {get; private set;}
	private int performedAI;


	public MoodType currentMood;
	public float disgustLevel;
	public float tensionLevel;

	public int gossipCounter;
	public string[] gossipParams;


	/// <summary>
	/// One (extraversion, neuroticism) point per EmotionTargetType, in enum order.
	/// </summary>
	public readonly Vector2[] emotionTargetProperties = new Vector2[]
	{
		new Vector2(8, 1),
		new Vector2(1, 5),
		new Vector2(8, 8),
		new Vector2(9, 4),
		new Vector2(8, 2),
	};


	public void initialize(SLGpeople slgPeople)
	{
		dbManager = DatabaseManager.getRuntime();

		this.slgPeople = slgPeople;
		setPersonality();

		// Centring the 0-9 traits gives starting levels from -4.5 to 4.5.
		disgustLevel = neuroticism - 4.5f;
		tensionLevel = extraversion - 4.5f;

		performedAI = 0;
		gossipCounter = Random.Range(0, 3);
	}


	private void setPersonality()
	{
		// Summing the hash characters modulo 100 gives a fixed 0-99 value per name; a value of 47
		// yields extraversion 7 and neuroticism 4.
		string key = DatabaseManager.md5(slgPeople.people.name);
		int value = 0;
		foreach(char c in key.ToCharArray())
		{
			value = (value + c) % 100;
		}

		extraversion = value % 10;
		neuroticism = value / 10 % 10;

		float[] levels = new float[]
		{
			likeableLevel(EmotionTargetType.home),
			likeableLevel(EmotionTargetType.totem),
			likeableLevel(EmotionTargetType.dino),
		};
		// Picks the highest likeable level among home, totem and dino, with ties going to the
		// lower index. With the traits above the levels are about 1.84, -1.08 and 0.88, so
		// favorite is home.
		int dominant = 0;
		for(int i = 1; i < 3; i++)
		{
			if(levels[i] > levels[dominant])
				dominant = i;
		}
		favorite = dominant;
	}


	public void destroy()
	{
		addAI("AIfadeout", -1f);
		getCurrentAI().ending();
		Object.Destroy(this);
	}


	public AIbase getCurrentAI()
	{
		if(aiList.Count == 0)
			return null;

		return GetComponent(aiList[0]) as AIbase;
	}

	public string getCurrentAIname()
	{
		if(aiList.Count == 0)
			return "none";

		return aiList[0];
	}

	public string getLastAIname()
	{
		return lastAI;
	}


	public void addAI(string aiName, float duration, params object[] param)
	{
		aiList.Add(aiName);
		durations.Add(duration);
		parameters.Add(param);
	}

	public void setAI(string aiName, float duration = -1f, params object[] param)
	{
		aiList.Clear();
		durations.Clear();
		parameters.Clear();

		aiList.Add(aiName);
		durations.Add(duration);
		parameters.Add(param);

		applyAI(aiName, duration, param);
	}


	public void nextAI()
	{
		// selectNextAI appends an entry in every branch, so one remains to apply after the head is
		// removed.
		if(aiList.Count < 2)
		{
			selectNextAI();
		}

		aiList.RemoveAt(0);
		durations.RemoveAt(0);
		parameters.RemoveAt(0);
		applyAI(aiList[0], durations[0], parameters[0]);
		performedAI++;
	}


	private void selectNextAI()
	{
		// After 3 AIs with extraversion 5 the chance of going home is 3/10; it becomes certain
		// once performedAI reaches 5 plus extraversion.
		float homeProb = (float)performedAI / (5+extraversion);
		if(Random.Range(0f, 1f) < homeProb)
		{
			addAI("AIgoHome", -1f);
			return;
		}

		// Cumulative bands ending at 1: extraversion 5 gives 0.4, 0.7 and 1.0, choosing the
		// favorite target, a random target, or another villager.
		float[] cheat = new float[3];
		// home	
		cheat[0] = extraversion * 0.08f;
		// totem
		cheat[1] = (1 - cheat[0]) / 2 + cheat[0];
		// zoo
		cheat[2] = (1 - cheat[0]) / 2 + cheat[1];

		int selection = 0;
		float rand = Random.Range(0f, 1f);
		for(int i = 0; i < 3; i++)
		{
			if(cheat[i] > rand)
			{
				selection = i;
				break;
			}
		}

		switch(selection)
		{
			case 0:
				addAI("AIgoFavorate", -1f, false);
				break;

			case 1:
				addAI("AIgoFavorate", -1f, true);
				break;

			case 2:
				addAI("AIgoSocial", -1f);
				break;
		}
	}


	private void applyAI(string aiName, float duration, params object[] param)
	{
		lastAI = getCurrentAIname();

		// Only the newly named type stays attached, and the name must resolve through
		// System.Type.GetType.
		AIbase[] components = gameObject.GetComponents<AIbase>();
		foreach(AIbase component in components)
		{
			Object.Destroy(component);
		}

		AIbase newAI = gameObject.AddComponent(System.Type.GetType(aiName)) as AIbase;
		newAI.begin(duration, param);
	}



	public void updateMoods()
	{
		// Mood is the 45-degree sector of Atan2(tension, disgust). Disgust 1 and tension 0 give 0
		// degrees and disgust; disgust -1 and tension 1 give 135 degrees and happy.
		float angle = Mathf.Atan2(tensionLevel, disgustLevel) / Mathf.PI * 180;

		if(157.5f < angle || angle <= -157.5f)
		{
			currentMood = MoodType.likeable;
		}
		else if(-157.5f < angle && angle <= -112.5f)
		{
			currentMood = MoodType.fulfilled;
		}
		else if(-112.5f < angle && angle <= -67.5f)
		{
			currentMood = MoodType.calm;
		}
		else if(-67.5f < angle && angle < -22.5f)
		{
			currentMood = MoodType.sad;
		}
		else if(-22.5f < angle && angle <= 22.5f)
		{
			currentMood = MoodType.disgust;
		}
		else if(22.5f < angle && angle <= 67.5f)
		{
			currentMood = MoodType.angry;
		}
		else if(67.5f < angle && angle <= 112.5f)
		{
			currentMood = MoodType.surprise;
		}
		else if(112.5f < angle && angle <= 157.5f)
		{
			currentMood = MoodType.happy;
		}
	}


	public string getCurrentGossip()
	{
		string result;
		if(aiList.Count == 0)
		{
			result = getGossipGroup("none");
		}
		else
		{
			string gossipName = (GetComponent(aiList[0]) as AIbase).getGossipGroupName();
			result = getGossipGroup(gossipName);	
		}

		gossipCounter += Random.Range(1, 3);

		return result;
	}

	public string getGossipGroup(string gossipGroupName)
	{
		string[] options = dbManager.getGossipingGroup(gossipGroupName, gossipCounter);
		if(options.Length == 0)
		{
			return string.Empty;
		}

		// Options get anchors 360/n apart starting at -180, and the one nearest the mood angle
		// plus up to 45 degrees of jitter wins. Four options anchor at -180, -90, 0 and 90.
		int selection = 0;
		if(options.Length > 1)
		{
			float degree = Mathf.Atan2(tensionLevel, disgustLevel) / Mathf.PI * 180;
			degree += Random.Range(-45f, 45f);

			// 以+180度為分界
			float diviDegree = 360f / options.Length;
			float maxDif = degreeDif(degree, -180);
			for(int i = 1; i < options.Length; i++)
			{
				float dif = degreeDif(degree, -180 + (i * diviDegree));
				if(dif < maxDif)
				{
					selection = i;
					maxDif = dif;
				}
			}
		}

		if(gossipParams == null || gossipParams.Length == 0)
		{
			return options[selection];
		}
		else
		{
			return string.Format(options[selection], gossipParams);
		}
	}

	private float degreeDif(float a, float b)
	{
		// Circular distance: 170 and -180 give 350, folded to 10.
		float dif = Mathf.Abs(a - b) % 360;
		if(dif > 180) dif = 360 - dif;
		return dif;
	}

	public float likeableLevel(EmotionTargetType target)
	{
		Vector2 personality = new Vector2(extraversion, neuroticism);
		float dif = Vector2.Distance(emotionTargetProperties[(int)target], personality);
		return 5 - dif;
	}


	public static int normalSelect(int mean, float deviation, int[] levels)
	{
		if(levels.Length == 0)
			return 0;

		// Three summed uniforms spread over [-3, 3] times the deviation. The method returns the
		// first index whose level is at least the value, otherwise the last index.
		int value = mean + Mathf.RoundToInt(
					(Random.Range(-1f, 1f) + Random.Range(-1f, 1f) + Random.Range(-1f, 1f))
					* deviation
					);

		for(int i = 0; i < levels.Length; i++)
		{
			if(value <= levels[i])
				return i;
		}
		return levels.Length - 1;
	}

	public static float normalRoll(int neuroticism, float mean, float deviation, float minimum)
	{
		float rand = (Random.Range(-1f, 1f) + Random.Range(-1f, 1f) + Random.Range(-1f, 1f));
		// Mean 8, neuroticism 4 and deviation 1.5 give 12 plus or minus 4.5, floored at minimum.
		float duration = mean + neuroticism + rand * deviation;
		if(duration < minimum)
			duration = minimum;

		return duration;
	}

	public static bool normalTossing(int mean, float deviation, int threshold)
	{
		float rand = (Random.Range(-1f, 1f) + Random.Range(-1f, 1f) + Random.Range(-1f, 1f));
		float prob = (mean + rand * deviation) / 10;
		if(Random.Range(0f, 1f) < prob)
			return true;

		return false;
	}

	public static int selectFromWeights(int[] weights)
	{
		if(weights.Length == 0)
			return 0;

		// 轉換成累加形式
		int[] accumWeights = new int[weights.Length];
		int total = 0;
		int i;
		for(i = 0; i < weights.Length; i++)
		{
			total += weights[i];
			accumWeights[i] = total;
		}

		// 產生隨機數
		int randomWeights = Random.Range(0, total);

		// 對應隨機數與選項
		for(i = 0; i < accumWeights.Length; i++)
		{
			if(randomWeights < accumWeights[i])
				break;
		}

		return i;
	}

	public static float potentialWalk(float x, float anchor, float min, float max)
	{
		// Steps toward the anchor with probability sqrt(distance)/10 + 0.5, otherwise away at 0.8
		// of the size. At distance 4 that is 70 percent toward, and from distance 25 on it is
		// always toward.
		float dif = Mathf.Abs(x - anchor);
		float prob = Mathf.Sqrt(dif) / 10 + 0.5f;
		float direction = (x > anchor) ? -1 : 1;

		if(Random.Range(0f, 1f) > prob)
			direction *= -0.8f;

		return Random.Range(min, max) * direction;
	}
}
