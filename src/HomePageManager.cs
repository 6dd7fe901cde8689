/*
 * Runs the home scene: a tenth of a second after load it enters the home module, passing whether
 * ads are still shown, and starts the background music. Each frame it watches the back key and
 * opens one quit confirmation at a time, quitting only when the player confirms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomePageManager : MonoBehaviour
{
    public AudioClip bgMusic;
    bool m_showQuitDialog;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);

        ModuleManager.Instance.EnterModule("comb1.0_home", !(PluginManager.Instance.IsAdRemovedByIAP));
        AudioManager.Instance.PlayBgMusic(bgMusic, true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !m_showQuitDialog)
        {
            m_showQuitDialog = true;
            ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
            alert.Show("Are you sure you want to quit this game?", (result)=>
            {
                m_showQuitDialog = false;
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
