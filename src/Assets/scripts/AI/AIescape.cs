/*
 * Flees from the Transform in param[0] by 1 plus 0.3 per neuroticism point, which is 2.5 units at
 * neuroticism 5, then queues a hesitation of 0.1-0.6 seconds. It ends on arrival or when lifted,
 * and its mood push adds 5 disgust and 2 plus 0.1 per neuroticism point of tension.
 */
using UnityEngine;


[AddComponentMenu("Scripts/AI/AIescape")]
public class AIescape : AIbase
{
	SLGwalker slgWalker;


	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);

		float direction = Mathf.Sign(transform.position.x - (param[0] as Transform).position.x);
		float distance = 1 + 1.5f * aiCtrl.neuroticism * 0.2f;;

        slgWalker = slgPeople.slgWalker;
        slgWalker.setTarget(transform.position.x + direction * distance, 3);

        aiCtrl.addAI("AIhesitate", Random.Range(0.1f, 0.6f));
	}

	protected override void applyMood()
	{
		aiCtrl.disgustLevel += 5;
		aiCtrl.tensionLevel += 2 + 1 * aiCtrl.neuroticism * 0.1f;
		aiCtrl.updateMoods();
	}

	private void Update()
	{
		if(aiCtrl == null)
			return;

		if(slgPeople.isInAir())
		{
			ending();
		}

		if(slgWalker.isReachTarget)
		{
			ending();
		}
	}
}
