/*
 * Runs the core round. A hand sways near the right, and each grab input sends it left to take a
 * floating note and back to bank it, while a hammer swings down at random intervals. Update drives
 * several small state machines in turn, each easing a current value toward a target with Lerp:
 * grabbing and noteGrabbed track the hand's trip, and hmrIsBusy and hmrAnimHalf track the swing. A
 * downward raycast under the moving hammer collider ends the round on any hit, plays a smash
 * effect and passes totalScore to GameManager.GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoneyOrDeath : MonoBehaviour {

    [Header("Hand Setting")]
    public Transform handRoot;
    public SpriteRenderer emptyHand;
    public SpriteRenderer notedHand;

    /// <summary>
    /// Hand x is 2 plus curHandDist plus a sway of up to ±1, so the resting target of 2 keeps it
    /// near x 4.
    /// </summary>
    Vector3 handOffset = new Vector3(2, -1, 0);
    float curHandDist = 2f;
    float tgtHandDist = 2f;

    /// <summary>
    /// grabbing means a trip is under way; noteGrabbed means the hand has taken the note and is
    /// heading back.
    /// </summary>
    bool grabbing, noteGrabbed;

    [Header("Floating Note")]
    public Transform noteRoot;
    public SpriteRenderer noteSprite;

    Vector3 noteOffset = new Vector3(-5, -1, 0);
    float tgtNoteHeight;
    float curNoteHeight;

    [Header("Hammer Setting")]
    public Transform hmrRoot;
    float hmrRotValue;

    public Collider2D hmrCollider;

    Vector3 defautHmrRot = new Vector3(0, -20, 0);
    Vector3 tgtHmrRot = new Vector3(0, -45, 90);
    /// <summary>
    /// Stays -1 while idle, so hmrRotValue keeps falling below 0. Lerp clamps t, so the hammer
    /// holds its rest pose until HammerGo resets it.
    /// </summary>
    float hmrRotMult = -1;
    Vector3 defautColPos = new Vector3(1.25f, 4, 0);
    Vector3 tgtColPos = new Vector3(-0.25f, -1, 0);

    bool hmrIsBusy;
    
    bool hmrAnimHalf;
    bool hmrHitBool;

    /// <summary>
    /// Each wait between swings is hmrTimerMin + hmrTimerRnd * Random.value, from 0.1 to 1.1 s; the
    /// first wait uses hmrTimer's starting value of 1 s.
    /// </summary>
    float hmrTimerMin = 0.1f;
    float hmrTimerRnd = 1f;
    float hmrTimer = 1f;
    float hmrAutoCountDown;
    
    [Header("Game Over Setting")]
    public SpriteRenderer smash;
    public GameManager gm;
    bool gameOver;

    [Header("Score & Level")]
    public Transform emptyNoteRoot;
    public GameObject emptyNote;
    int currentLevel;
    int totalScore;

    // Use this for initialization
    void Awake()
    {
        currentLevel = 1;
        totalScore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameOver)
        {
            return;
        }

        NoteAnimation();

        IdleArmAnimation();

        if (grabbing)
        {
            CheckForGrabComplete();
        }

        HammerAnimation();

        if (hmrIsBusy)
        {
            CheckForHammerAnimation();
        }
        else
        {
            AutoHammerAnimation();
        }

        if (!hmrHitBool)
        {
            CheckHammerCollider();
        }

        // The animations and the hit check run before this, so only input is dropped while paused;
        // with timeScale 0 the eased values freeze anyway.
        if (gm.paused)
        {
            return;
        }

        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                GrabNow();
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Clicks and touches in the top quarter of the screen do not grab.
                if (Input.mousePosition.y <= Screen.height * 0.75f)
                {
                    GrabNow();
                }
            }

        }
        else
        {

            if (Input.touchCount > 0)
            {
                Touch tc = Input.GetTouch(0);

                if (tc.phase == TouchPhase.Began)
                {
                    if (tc.position.y <= Screen.height * 0.75f)
                    {
                        GrabNow();
                    }
                }
            }
        }



    }

    void IdleArmAnimation()
    {
        // Closes a 5 * deltaTime share of the gap each frame, about 8% per frame at 60 fps.
        curHandDist = Mathf.Lerp(curHandDist, tgtHandDist, Time.deltaTime * 5);
        Vector3 rtmpos = handOffset + new Vector3(-Mathf.Sin(Time.time * 0.5f) * 1f, Mathf.Sin(Time.time) * 0.15f, 0) + Vector3.right * curHandDist;
        handRoot.position = rtmpos;
    }

    public void GrabNow()
    {
        if (grabbing)
        {
            return;
        }
        grabbing = true;
        // Target x becomes 2 - 10 = -8 (±1 sway), past the -6 mark that CheckForGrabComplete waits
        // for.
        tgtHandDist = -10;
    }

    void CheckForGrabComplete()
    {

        if (!noteGrabbed)
        {
            if (handRoot.position.x < -6)
            {
                // The return target of x 6 (±1) lies past the x > 2 mark below, so the trip always
                // completes.
                tgtHandDist = 4;
                noteGrabbed = true;
                emptyHand.enabled = false;
                notedHand.enabled = true;
                ActivateFloatingNote(false);
            }
        }
        else
        {
            if (handRoot.position.x > 2)
            {
                AudioManager.instance.PlayCrinkle();
                tgtHandDist = 2f;
                noteGrabbed = false;
                grabbing = false;
                emptyHand.enabled = true;
                notedHand.enabled = false;
                ActivateFloatingNote(true);
                AddScore();
            }
        }
    }

    void NoteAnimation()
    {
        curNoteHeight = Mathf.Lerp(curNoteHeight, tgtNoteHeight, Time.deltaTime * 3);
        Vector3 rtmpos = noteOffset + new Vector3(Mathf.Sin(Time.time) * 0.25f, Mathf.Sin(Time.time * 2) * 0.15f, 0) + Vector3.up * curNoteHeight;
        noteRoot.position = rtmpos;
    }

    void ActivateFloatingNote(bool recBool)
    {
        noteSprite.enabled = recBool;
        // The hidden note rises toward height 10; when shown again it eases back down to 0 from
        // wherever it had reached.
        tgtNoteHeight = recBool ? 0 : 10;
    }

    void HammerAnimation()
    {
        // At 4 units per second, each half of the swing lasts about 0.25 s.
        hmrRotValue += hmrRotMult * Time.deltaTime * 4;
        Vector3 tmp = Vector3.Lerp(defautHmrRot, tgtHmrRot, hmrRotValue);
        hmrRoot.rotation = Quaternion.Euler(tmp);

        // The hit collider follows the same t from (1.25, 4) to (-0.25, -1), so the raycast
        // follows the swing.
        hmrCollider.transform.position = Vector3.Lerp(defautColPos, tgtColPos, hmrRotValue);
    }

    void AutoHammerAnimation()
    {
        // Counts only while the hammer is idle, so each wait starts after the previous swing has
        // finished.
        if (hmrAutoCountDown > hmrTimer)
        {
            hmrTimer = hmrTimerMin + hmrTimerRnd * Random.value;
            HammerGo();
            hmrAutoCountDown = 0;
        }
        else
        {
            hmrAutoCountDown += Time.deltaTime;
        }
    }

    void HammerGo()
    {
        if (hmrIsBusy)
        {
            return;
        }
        AudioManager.instance.PlaySwoosh();
        hmrIsBusy = true;
        hmrRotValue = 0;
        hmrRotMult = 1;
    }

    void CheckForHammerAnimation()
    {

        if (!hmrAnimHalf)
        {
            // The down-swing ends once t passes 1; the up-swing ends once t drops below 0, which
            // frees the hammer.
            if (hmrRotValue > 1)
            {
                hmrRotMult = -1;
                hmrAnimHalf = true;
            }

        }
        else
        {
            if (hmrRotValue < 0)
            {
                hmrIsBusy = false;
                hmrAnimHalf = false;
            }
        }
    }

    void CheckHammerCollider()
    {
        // The ray starts 1 unit above the collider point and runs 2 units down, covering 1 unit on
        // either side. Any collider it meets counts as a hit, and hmrHitBool stops further checks.
        Vector3 tmpVec = hmrCollider.transform.position + Vector3.up * 1;
        RaycastHit2D hit2d = Physics2D.Raycast(tmpVec, Vector3.down, 2);

        if (hit2d.collider != null)
        {
            hmrHitBool = true;
            StartCoroutine(GameOver(hit2d.point));
        }
    }

    IEnumerator GameOver(Vector3 recPos)
    {
        AudioManager.instance.PlayDeadSound();
        gameOver = true;
        // The smash is placed at the hit's x, the hand's height and z -5.
        recPos.y = handRoot.transform.position.y;
        recPos.z = -5;
        smash.transform.position = recPos;
        smash.enabled = true;

        // Fifty steps of 0.05 s grow the scale by 0.5 over about 2.5 s of scaled time, followed by
        // a 1 s hold before the score is passed on.
        for (int i = 0; i < 50; i++)
        {
            smash.transform.localScale += Vector3.one * 0.01f;
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(1f);
        gm.GameOver(totalScore);
    }

    void AddScore()
    {
        // Each grab pays the current level and then raises it (1, 2, 3, ...), so n grabs total
        // n(n+1)/2; four grabs give 10.
        totalScore += currentLevel;
        GameObject x = Instantiate(emptyNote, emptyNoteRoot.position, emptyNoteRoot.rotation);
        // Each spawned note gets a random tilt of 0 to 60 degrees.
        x.transform.Rotate(0, 0, Random.value * 60);
        x.transform.parent = emptyNoteRoot;
        currentLevel += 1;
        gm.UpdateUI(totalScore, currentLevel);
    }
}
