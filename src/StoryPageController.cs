using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story page between the home page and the map: a book whose pages are told one after
/// another, each with its narration. Next turns the page; Next on the last page opens the map.
/// </summary>
public class StoryPageController : MonoBehaviour, IPage
{
    static readonly string[] m_narration = new string[]
    {
        SoundConfig.Sound_Previously,
        SoundConfig.Sound_Story1,
        SoundConfig.Sound_Story2,
        SoundConfig.Sound_Story3
    };

    /// <summary>
    /// One page for each narration, in order.
    /// </summary>
    public GameObject[] pages;
    public GameObject btnNext;
    int m_index = -1;
    string m_voice;

    void Start()
    {
        EventTriggerListener.Get(btnNext).OnDown += (go, eventData) => ShowPage(m_index + 1);
        ShowPage(0);
    }

    public void ShowPage(int index)
    {
        // Past the last page the map is already on its way.
        if (m_index >= pages.Length)
        {
            return;
        }
        m_index = index;
        AudioManager.Instance.StopMusicByGUID(m_voice);
        if (index >= pages.Length)
        {
            MySceneManager.Instance.replaceSceneNoAds(UIController.MapScene, true, 0f);
            return;
        }
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == index);
        }
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Book);
        m_voice = AudioManager.Instance.PlayMusic(m_narration[index], 1, false);
    }
}
