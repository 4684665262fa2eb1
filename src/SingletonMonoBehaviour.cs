/*
 * Generic base that gives each MonoBehaviour subclass a static Instance, found lazily in the
 * scene, and removes extra copies on Awake.
 */
using UnityEngine;

/// <summary>MonoBehaviourのSingleton実装</summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where  T : MonoBehaviour
{
    private static T instance;          // インスタンス
    public static T Instance {      // フィールドのプロパティ
        get { 
            // The lookup runs only while the cached value is null. If no object exists, an error
            // is logged and null is returned.
            if(instance == null){
                // シーン上から検索
                instance = (T)FindObjectOfType(typeof(T));

                if(instance == null){
                    Debug.LogError(typeof(T) + "is nothing");
                }
                
            }
            return instance;
        }
    }

    // インスタンスチェック
    protected void Awake() {
        CheckInstance();
    }

    /// <summary>
    /// The object Instance resolves to is kept; any other one destroys its whole GameObject and
    /// returns false.
    /// </summary>
    protected bool CheckInstance() {
        if(this == Instance) {
            return true;
        }

        // 2つ以上あったので削除
        Destroy(this.gameObject);

        return false;
    }
}
