/*
 * Registers sound effects with AudioCenter on a background task, filling a caller-supplied
 * dictionary in place. It then stops the loading display and fades in, logging the start and
 * finish times.
 */
using System.Collections.Generic;
using UnityEngine;
using SpicyPixel.Threading;
using System.Threading.Tasks;

public class SoundRegister : ConcurrentBehaviour
{
    private System.Threading.Thread thread;     // マルチスレッドを設定
    private Dictionary<string, int> sounds;
    private List<string> names;

    public async void Load(Dictionary<string, int> sounds, List<string> names)
    {
        this.sounds = sounds;
        this.names = names;

        // Taskがすべて完了するまで待機(待つ間もメインスレッドは止めない)
        await Task.Factory.StartNew(() => ThreadLoad());

        // ロード演出を止める
        FadeManager.Instance.StopNowLoading();
        FadeManager.Instance.Fade(1.5f, 0f, "ffffff");
        Debug.Log(System.DateTime.Now.ToString("tthh時mm分ss秒fffミリ秒") + "_");
    }

    private void ThreadLoad(){
        Debug.Log(System.DateTime.Now.ToString("tthh時mm分ss秒fffミリ秒"));
        for (int i = 0; i < names.Count; i++)
        {
            sounds.Add(names[i], AudioCenter.loadSound(names[i]));
        }
    }
}
