/// <summary>
/// Tunable values for cat reactions; the int fields are read elsewhere, and their units are not
/// stated here.
/// </summary>
public class CatParam : DataClassBase
{
	//移動中にしっぽ振り
	public int TumbleInWalking;
	// 移動中に寝る
	public int SleepInWalking;
	// 移動中に待機
	public int WaitInWalking;

	// たっち移動中に喜ぶ
	public int GladInWalkingTap;
	// たっち移動中にしっぽ振り
	public int TumbleInWalkingTap;
	// たっち移動中に怒る
	public int AngryInWalkingTap;

	// たっちしっぽ振り中に怒る
	public int AngryInTapTumble;

	// 着地後にしっぽ振り
	public int TumbleAfterJump;

	// たっちしっぽ振り後に怒る
	public int AngryAfterTapTumble;
	// 収集物回収後にフキフキ
	public int WipeAfterDestroy;
	// フード置いて犬医食事
	public int Feed1;
	// フード置いて猫医食事
	public int Feed2;
	// 食事後にフキフキ
	public int WipeAfterFeed;

	// どかしたら困るもの配置後キレる
	public int AngryInContainDecoparts;
	// 役立たない置物置いた後キレる
	public int AngryInNouseDecoparts;
	// いらないもの置かれて寝る
	public int SleepInNouseDecoparts;

	// 寝た後に邪魔されると怒る
	public int AngryInSleeping;
	// 短時間で何度も起こされて二度寝
	public int ReSleep;						//　短時間の睡眠回数増加

	/// <summary>
	/// Applies only to the white bench decoration.
	/// </summary>
	public int CenterSleepOnWhiteBench;	// ベンチ

	/// <summary>
	/// Bounds of the sleep duration range; keep MinSleepTime at or below MaxSleepTime.
	/// </summary>
	public float MinSleepTime;
	public float MaxSleepTime;
}
