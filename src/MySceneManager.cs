/*
 * Other code can read each load's progress from asyncs by scene name; Awake keeps this object
 * across scene loads only when CheckInstance passes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

//シーンを非同期で読み込み、その読み込み状況をシーン名ごとに保持するクラス
public class MySceneManager : SingletonMonoBehaviour<MySceneManager>
{
    public Dictionary<string, AsyncOperation> asyncs = new Dictionary<string, AsyncOperation>();

    void Awake()
    {
        // 2つ目は CheckInstance が削除する
        if (CheckInstance())
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void MoveTo(string scene)
    {
        // Loading a scene again replaces its stored operation.
        asyncs[scene] = SceneManager.LoadSceneAsync(scene);
    }
}
