/*
 * Works in edit mode as well as play mode. Start caches the default Unity task factory and queues
 * one logging task, and Update logs an error whenever that default no longer matches the cached
 * one.
 */
using UnityEngine;
using SpicyPixel.Threading.Tasks;
using System.Threading.Tasks;

[ExecuteInEditMode]
public class EditorScript : MonoBehaviour {
	TaskFactory f;
	void Start () {
		f = UnityTaskFactory.Default;

		UnityTaskFactory.Default.StartNew (() => Debug.Log("Running editor task") );
	}
	
	void Update () {
	if (UnityTaskFactory.Default != f){
			Debug.LogError("Task Factory not the same");
		}
	}
}
