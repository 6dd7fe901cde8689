/*
 * Plays a typed teaser sequence. For each message with a matching voice clip, the coroutine clears
 * the Text, types the line with DOText while a looping typing sound and the voice play, and pauses
 * two seconds. After the last pair it calls backToMap(false).
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NextAppControll : UIController
{
    public Text msg;
    public AudioClip[] voices;

    string[] m_msgs = new string[]
    {
        "Next on Cheerleader's Revenge.",
        "I saw you in the audience, you must be very upset that I won the competition. I took your place, right?",
        "I did something terrible to you. I am so sorry, but I have to break up with you.",
        "Get out of my face, now!",
        "More drama of the cheerleader story will be revealed, stay tuned for our next app!"
    };

    protected override void InitLevel()
    {
        StartCoroutine(ShowMsg());
    }

    IEnumerator ShowMsg()
    {
        // Messages without a voice clip are not shown; with 3 clips, the last two of the five
        // messages are skipped.
        for (int i = 0; i < m_msgs.Length && i < voices.Length; i++)
        {
            msg.text = string.Empty;

            // Typing takes 0.06 s per character, so a 25-character line takes 1.5 s.
            // WaitForCompletion holds the loop until typing ends.
            yield return msg.DOText(m_msgs[i], m_msgs[i].Length * 0.06f, true).SetEase(Ease.Linear).OnStart(delegate ()
            {
                AudioManager.Instance.PlayMusic("UI/typing", 1.0f, true, false);
                // OnStart runs while the coroutine is still suspended in this iteration, so the
                // captured i still indexes the current clip.
                AudioManager.Instance.PlaySoundEffect(voices[i]);
            })
            .OnComplete(delegate ()
            {
                AudioManager.Instance.StopMusicByPath("UI/typing");
            }).WaitForCompletion();

            yield return new WaitForSeconds(2);
        }

        backToMap(false);
    }
}
