/*
 * Animates a dialog in when enabled and out when disabled, then hides its background and itself
 * once the closing animation finishes. The quest button sets IsClear to -1 before moving to the
 * arcade scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCheckPopup : DialogController
{
    public GameObject Missioncheckpopup;
    public Text MissionInformation;
    public Image ProgressBar;
    public Image ItemGraphic;
    public Text ItemName;
    public Text ItemNumber;
    public GameObject MissionCheckPopupBG;

    static System.Action akk;

    void Start () 
    {

    }
	
    void Update () 
    {
    }

    public void OnClickCloseButton()
    {
        // The object is deactivated only in the animation's completion callback.
        this.OnDisable();
    }

    public void OnClickQuestButton()
    {
        this.GotoQuestScene();
    }

    void OnEnable()
    {
        Anim_Dialog(this.gameObject, true, ()=>
        {
        });
    }

    void OnDisable()
    {
        Anim_Dialog(this.gameObject, false, ()=>
        {
            MissionCheckPopupBG.SetActive( false );
            this.gameObject.SetActive(false);
        });
    }


    private void GotoQuestScene()
    {
        SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene( SceneName.ARCADE, true );
    }
}
