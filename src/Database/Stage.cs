using UnityEngine;
using System.Collections.Generic;

//! Stage class
/*!
  PvE關卡的操作模組，用於"紀錄關卡並轉換格式"之用途，主要是PvE系統直接調用。
 */
[System.Serializable]
public class Stage{
	/// <summary>
	/// Stage numbers run from 1: stageID=(ch-1)*5+st, so 2-3 is stage 8.
	/// </summary>
	private const int stagesInChapter=5;				//!< 5個stage為一個章節。
	private int _cutsceneFlag;
	public string raw{get;private set;}
	public int ch{get;private set;}
	public int st{get;private set;}
	public int chapterID{get{return ch;}}
	public int cutsceneFlag{
		get{
			return _cutsceneFlag;
		}set{
			_cutsceneFlag=value;
			updateRaw();
		}
	}
	//! Constructor for Stage class
	/*!
	  允許直接讀入關卡的stage幾張、幾個stage。
	  \param stage 關卡字串 (ex. "0-0-1").
	 */
	public Stage(string stage){
		int first=stage.IndexOf('-');
		int last=stage.LastIndexOf('-');
		// The name must have the form ch-st-flag. A bad name is only logged, and parsing still
		// runs below.
		if((first<0)||(first==last)){
			Debug.LogError(stage+" is not a proper stageID.");
		}
		raw=stage;
		ch=System.Convert.ToInt32(raw.Substring(0,first));
		st=System.Convert.ToInt32(raw.Substring(first+1,last-first-1));
		_cutsceneFlag=System.Convert.ToInt32(raw.Substring(last+1,raw.Length-last-1));
	}
	//! Constructor for Stage class
	/*!
	  允許直接讀入關卡的stage幾張、幾個stage、cutsceneFlag。
	  \param ch 章數
	  \param st stage的編號
	  \param cutsceneFlag 開始過關劇情是否已看過
	 */
	public Stage(int ch,int st,int cutsceneFlag){
		this.ch=ch;
		this.st=st;
		this._cutsceneFlag=cutsceneFlag;
		updateRaw();
	}
	//! Constructor for Stage class
	/*!
	 Constructs a Stage with progress list (e.g. tribe.stageProgressList)
	  允許直接讀入關卡的章數、階段、所看過劇情的版本。
	 */
	public Stage(List<int> progressList){
		int index;
		int cutsceneFlag=1;
		// Stops at the first 0, giving flag 2, or the first -1, giving flag 1. If neither appears,
		// the stage after the last entry is used. For example, [3,2,0] gives 1-3-2, [3,-1] gives
		// 1-2-1, and an empty list gives 1-1-1.
		for(index=0;index<progressList.Count;++index){
			if(progressList[index]==0){
				cutsceneFlag=2;
				break;
			}else if(progressList[index]==-1){
				break;
			}
		}
		++index;
		// Here index is the 1-based stageID: 5 gives 1-5, and 6 gives 2-1.
		ch=Mathf.CeilToInt(index/(float)stagesInChapter);
		st=((index-1)%stagesInChapter)+1;
		this._cutsceneFlag=cutsceneFlag;
		updateRaw();
	}
	//! Constructor for Stage class
	/*!
	 Constructs a Stage with a existed one.
	 */
	public Stage(Stage stage){
		ch=stage.ch;
		st=stage.st;
		this._cutsceneFlag=stage.cutsceneFlag;
		updateRaw();
	}
	//! updateRaw
	/*!
	  依ch、st、cutsceneFlag更新該stage名稱。
	 */
	private void updateRaw(){
		raw=ch.ToString()+"-"+st.ToString()+"-"+cutsceneFlag.ToString();
	}
	//! 更新 stage 動作 (进度更动)
	/*!
	  在變更關卡時更新tribal資料庫關卡的資訊。
	 */
	public static void update(Stage stage, int result, List<int> progressList){
		// Pads the list with 1 so that index stageID-1 exists before it is written.
		while(progressList.Count < stage.stageID){
			progressList.Add(1);	//we need the entire progresslist up to updated stage so that we can update from the begining, e.g. reinitiate pve progress.
		}
		progressList[stage.stageID-1]=result;
	}
	//! 關卡編號轉換為關卡名稱 (stageID to stageName)
	/*!
	  \param stageID 關卡編號
	  \return 關卡名稱 (ex. "1-1-1")
	 */
	public static string toStageName (int stageID){
		int ch = Mathf.CeilToInt(stageID /(float) stagesInChapter);
		int st = ((stageID-1) % stagesInChapter) + 1;
		// The name built here always ends in flag 1.
		return ch.ToString()+"-"+st.ToString()+"-1";
	}
	//! 關卡stage編號轉換 recalculate stageID
	/*!
	  \return stageID算式
	 */
	public int stageID{
		get{
			return (ch-1)*stagesInChapter+st;
		}
	}
	//! 比較二階段的先後 compare sequential order between stages.
	/*!
	  運算二stages轉換為stageID而後比較其大小。
	  \param op 欲比較的stage
	 */
	public int CompareTo(Stage op){
		// Compares ch*5+st-1, which differs from stageID by a constant 4, so the order is the
		// same.
		return (ch*stagesInChapter+st-1).CompareTo(op.ch*stagesInChapter+op.st-1);
	}
	//! 判斷物件是否相同 equality function checking
	/*!
	  以章數與stage編號判別2物件是否相同
	  \param obj 欲比較的物件
	 */
	public override bool Equals(object obj){
		if(obj==null){
			return false;
		}
		Stage compare=(Stage)obj;
		// Only ch and st are compared. The cutscene flag is ignored.
		return (ch == compare.ch) && (st==compare.st);
	}
	//! distinguishing numbering system between stages.
	/*!
	  \return 雜湊值
	 */
	public override int GetHashCode(){
		return ((ch*stagesInChapter+st-1)*2+(cutsceneFlag-1));
	}
	//! 升序 增加一個stage (order ascending operation)
	/*!
	  複寫stage++，超過章節最後一關時進入下一章，並將cutsceneFlag設為1。
	  \param op 欲修改的stage
	 */
	public static Stage operator ++(Stage op){
		// The operand itself is changed and returned, so copy a Stage before incrementing it if
		// the original is still needed. For example, 1-5 becomes 2-1.
		++op.st;
		if(op.st>stagesInChapter){
			op.st=op.st%stagesInChapter;
			++op.ch;
		}
		op.cutsceneFlag=1;
		return op;
	}
	//! 降序 減少一個stage (order descending operator)
	/*!
	  複寫stage--，低於章節第一關時回到上一章最後一關，並將cutsceneFlag設為2。
	  \param op 欲修改的stage
	 */
	public static Stage operator --(Stage op){
		--op.st;
		if(op.st<1){
			op.st=stagesInChapter;
			--op.ch;
		}
		op.cutsceneFlag=2;
		return op;
	}
	//! 小於 (less than of stage class)
	/*!
	  若stage小於另一個物件則判定為真，以stageID來判斷之。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator <(Stage op1, Stage op2){
		return op1.CompareTo(op2) < 0;
	}
	//! 大於 greater than
	/*!
	  若stage大於另一個物件則判定為真，以stageID來判斷之。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator >(Stage op1, Stage op2){
		return op1.CompareTo(op2) > 0;
	}
	//! 小於或等於 less or equal to
	/*!
	  若stage未大於另一個物件則判定為真，以stageID來判斷之。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator <=(Stage op1, Stage op2){
		return op1.CompareTo(op2) <= 0;
	}
	//! 大於或等於 greater or equal to
	/*!
	  若stage未小於另一個物件則判定為真，以stageID來判斷之。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator >=(Stage op1, Stage op2){
		return op1.CompareTo(op2) >= 0;
	}
	//! 相等 is equal to
	/*!
	  以章數與stage編號判斷是否相同。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator ==(Stage op1, Stage op2){
		// object.Equals handles null on either side before calling the override, and it avoids
		// calling this operator recursively.
		return object.Equals(op1, op2);
	}
	//! 不等 is not equal to
	/*!
	  以章數與stage編號判斷是否不同。
	  \param op1 欲比較的stage。
	  \param op2 欲比較的stage。
	 */
	public static bool operator !=(Stage op1, Stage op2){
		return !object.Equals(op1, op2);
	}
}
