/*
 * Keeps one room camera active at a time. Awake gathers the scene's cameras. Start picks the saved
 * camera from this object's children if one was saved, otherwise it keeps the assigned main
 * camera, and it disables all the rest. ChangeCamera switches by name. MenuCamera remembers the
 * active camera before showing the menu camera, and BackMenuCamera restores it.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera[] cams;
    public Camera mainCamera;
    Camera cameraBeforeMenu;
    public Camera menuCamera;
    public string currentCameraName;
    
    void Awake()
    {
        // Only cameras active at this point are found, because FindObjectsOfType skips inactive
        // objects.
        this.cams = FindObjectsOfType<Camera>();
    }
    
	void Start ()
    {
        SaveData saveData = SingletonMonoBehaviour<FlagManager>.Instance.saveData;
        if (saveData != null && saveData.camera != string.Empty) {
            for (int i=0; i<this.gameObject.transform.childCount; i++) {
                Transform child = this.gameObject.transform.GetChild(i);
                if (child.gameObject.name == SingletonMonoBehaviour<FlagManager>.Instance.saveData.camera) {
                    this.mainCamera = child.gameObject.GetComponent<Camera>();
                    break;
                }
            }
        }

        // Disabling every camera first and then re-enabling the main one leaves exactly one camera
        // active.
        foreach (Camera c in this.cams) {
            c.gameObject.SetActive(false);
        }
        this.mainCamera.gameObject.SetActive(true);
        this.currentCameraName = this.mainCamera.name;
	}
    
    public void ChangeCamera(string cameraName)
    {
        for (int i=0; i<cams.Length; i++) {
            Camera cam = this.cams[i];
            // An unknown name disables every camera and leaves mainCamera unchanged.
            if (cam.name == cameraName) {
                cam.gameObject.SetActive(true);
                this.mainCamera = cam;
                this.currentCameraName = this.mainCamera.name;
            } else {
                cam.gameObject.SetActive(false);
            }
        }
    }
    
    public void MenuCamera()
    {
        for (int i=0; i<cams.Length; i++) {
            Camera cam = this.cams[i];
            // If several cameras are active, the last one in the array is remembered.
            if (cam.isActiveAndEnabled) {
                this.cameraBeforeMenu = cam;
            }
            cam.gameObject.SetActive(false);
        }
        this.menuCamera.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Must follow MenuCamera, which is what sets cameraBeforeMenu.
    /// </summary>
    public void BackMenuCamera()
    {
        this.menuCamera.gameObject.SetActive(false);
        this.cameraBeforeMenu.gameObject.SetActive(true);
        this.mainCamera = this.cameraBeforeMenu;
        this.currentCameraName = this.mainCamera.name;
    }
}
