/*
 * Rebuilds a recorded fight from both sides' tribal info, the fight result, a random seed and the
 * ordered list of button presses. Constructors take either explicit values plus a JSON action
 * string, parsed JSON, or raw JSON text; the last two go through init, and both paths fill the
 * presses through setActionList.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ReplayInfoObject
	{
		public TribalInfoObject defenseInfo; public TribalInfoObject offensiveInfo;
		public GameResultInfo result;
		public int randomSeed;

		public List<ButtonSaveInfo> buttonActionList = new List<ButtonSaveInfo>();

		public ReplayInfoObject(TribalInfoObject defenseInfo, TribalInfoObject offensiveInfo, int seed, string buttonAction, GameResultInfo result)
		{
			this.defenseInfo = defenseInfo; this.offensiveInfo = offensiveInfo; this.result = result; randomSeed = seed;
			setActionList(buttonAction);
		}

		public ReplayInfoObject(JsonData jData)
		{
			init(jData);
		}

		public ReplayInfoObject(string jString)
		{
			init(JsonMapper.ToObject(jString));
		}

		public void init(JsonData jData)
		{
			JsonData _defenseInfo = jData["defenseInfo"];
			if(_defenseInfo != null)
			{
				// The sub-object is turned back into text and parsed again, so TribalInfoObject
				// receives a newly built JsonData rather than the node inside jData.
				defenseInfo = new TribalInfoObject(JsonMapper.ToObject(jData["defenseInfo"].ToString()));
			}

			JsonData _offensiveInfo = jData["offensiveInfo"];
			if(_offensiveInfo != null)
			{
				offensiveInfo = new TribalInfoObject(JsonMapper.ToObject(jData["offensiveInfo"].ToString()));
			}

			randomSeed = jData.Int("seed", -1);

			JsonData _action = jData["gameplay"];
			if(_action != null)
			{
				// "gameplay" is read as a string and parsed again by setActionList, so it holds
				// JSON array text rather than an inline array.
				setActionList(jData.String("gameplay"));
			}

			JsonData _result = (JsonData)jData["result"].ToString();
			if(_result != null)
			{
				result = JsonMapper.ToObject<GameResultInfo>(jData["result"].ToString());
			}
		}

		public void setActionList(string buttonAction)
		{
			JsonData _jData = JsonMapper.ToObject(buttonAction);
			// Each element needs integral buttonType and buttonPressTime values, since both pass
			// through ToString and int.Parse; a value such as 1.5 makes int.Parse throw. Entries
			// are appended, so calling this twice on one instance doubles the list.
			for(int i = 0 ; i < _jData.Count ; i++)
			{
				JsonData _jData2 = _jData[i];
				string _buttonType = _jData2["buttonType"].ToString();

				string _timer = _jData2["buttonPressTime"].ToString();

				ButtonSaveInfo bsInfo = new ButtonSaveInfo(int.Parse(_buttonType),int.Parse(_timer));

				buttonActionList.Add(bsInfo);
			}
		}
	}
