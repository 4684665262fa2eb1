/*
 * A digit combination lock whose dials are stored as one integer flag; each dial change saves the
 * flag and starts the success cut scene or, if named, the failure one.
 */
using UnityEngine;

public class Lock : MonoBehaviour {
    public CutScene cutScene;
    public string cutSceneName;
    public string answer;

    public int[] numbers;

    public string flag;

    public string failedCutSceneName = string.Empty;

    void Start() {
        string nums = SingletonMonoBehaviour<FlagManager>.Instance.flags[flag].ToString();

        // The integer loses leading zeros, so they are restored: 42 with four dials becomes
        // 0,0,4,2; the flag may not have more digits than numbers has slots.
        while (nums.Length < numbers.Length) {
            nums = "0" + nums;
        }

        for (int i = 0; i < nums.Length; ++i) {
            numbers[i] = int.Parse(nums[i].ToString());
        }

        //ロックオブジェクトの初期化
        nums = string.Empty;
        for(int i = 0; i < numbers.Length; ++i) {
            nums += numbers[i];
        }
    }

	public void SetNumber(int index, int digit) {
        //数値をセットしてロックをかける
        numbers[index] = digit;
        string nums = string.Empty;
        for(int i = 0; i < numbers.Length; ++i) {
            nums += numbers[i];
        }
        SingletonMonoBehaviour<FlagManager>.Instance.flags[flag] =  int.Parse(nums);

        // The answer check keeps leading zeros, e.g. "0742", although the flag stores 742.
        string entered = string.Empty;
        foreach (int n in numbers) {
            entered += n.ToString();
        }
        if (entered == answer) {
            cutScene.SetStart(cutSceneName);
        }
        else if (failedCutSceneName != string.Empty) {
            cutScene.SetStart(failedCutSceneName);
        }
	}
}
