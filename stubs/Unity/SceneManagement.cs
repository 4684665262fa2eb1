// Unity エンジンの代役: シーン管理。シーンの中身はホストが sceneLoaded を受けて組み立てる
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = string.Empty;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>今のフレームの終わりに読み込む: 残さないオブジェクトを消し、シーンを切り替えて sceneLoaded を出す</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.loads.Add((sceneName, op));
            return op;
        }

        /// <summary>すぐに読み込む (ホストの開始時に使う)</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);

        internal static void Raise(string sceneName)
        {
            active = sceneName;
            // Every load reports LoadSceneMode.Single here; Unity also has additive loads, which
            // this stub cannot make.
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = string.Empty;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void RemoveAllListeners() => listeners = null;
        public void Invoke() => listeners?.Invoke();
    }
}
