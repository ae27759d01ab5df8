/*
 * A single mission card. Init fills in the goal text, progress, point orbs, sprite, rarity colour
 * and skip button, then leaves the card transparent, so a caller must fade it or set it in.
 * Callers then arrange cards with SetCardOnTop, SetDepth, Darken and the position and alpha
 * tweens. They finish with TransitionOut, which plays particles, fades and slides the card, and
 * destroys it when the slide ends. GetPointBall and GetGem return objects that other effects can
 * animate from.
 */
using UnityEngine;

public class MissionCard : MonoBehaviour
{
    [Header("-= Core Card =-")]
    [SerializeField]
    private TweenAlpha m_AlphaTween;

    [SerializeField]
    private TweenPosition m_PositionTween;
    
    [SerializeField]
    private UIWidget m_CardBase;

    [SerializeField]
    private UISprite m_CardColourSprite;

    [SerializeField]
    private Color m_NormalColour;

    [SerializeField]
    private Color m_RareColour;

    [SerializeField]
    private ParticleSystem m_Particles;
    
    [Header("-= Other =-")]
    [SerializeField]
    private UILabel m_GoalLabel;
    
    [SerializeField]
    private UILabel m_ProgressLabel;

    [SerializeField]
    private UISprite m_Sprite;

    [SerializeField]
    private UIGrid m_BallGrid;
    
    [SerializeField]
    private ClippedProgressBar m_ProgressBar;
    
    [SerializeField]
    private GameObject m_DepthSafeComplete;
    
    [SerializeField]
    private UIButton m_SkipButton;

    [SerializeField]
    private UISprite m_Darken;

    [Header("-= Corner =-")]
    [SerializeField]
    private GameObject m_RareCorner;

    /// <summary>
    /// Set only by Init; GetGem dereferences it, so Init must run first.
    /// </summary>
    private Mission m_Mission;
    public Mission MissionData
    {
        get
        {
            return m_Mission;
        }
    }

    /// <summary>
    /// With lShowAsComplete the card draws a full bar and target/target and hides the skip button;
    /// otherwise progress comes from CurrentCounter.
    /// </summary>
    public void Init(Mission lMissionData, EventDelegate lSkipDelegate, bool lShowAsComplete = false)
    {
        m_Mission = lMissionData;
        
        // goal text
        m_GoalLabel.text = lMissionData.GetMissionText();

        // progress text
        if( lShowAsComplete)
        {
            m_ProgressLabel.text = string.Format("{0}/{1}", lMissionData.GetScaledTarget(), lMissionData.GetScaledTarget());
            m_ProgressBar.SetValue(1f, 0f);
        }
        else
        {
            // The counter is floored for the text but used raw for the bar: 3.7 of 10 shows "3/10"
            // with the bar at 0.37.
            m_ProgressLabel.text = string.Format("{0}/{1}", Mathf.FloorToInt(lMissionData.CurrentCounter), lMissionData.GetScaledTarget());
            m_ProgressBar.SetValue(lMissionData.CurrentCounter / lMissionData.GetScaledTarget(), 0);
        }

        // orbs
        while(m_BallGrid.transform.childCount > lMissionData.GetPoints())
        {
            // Extra orbs are taken from the front, passed to ObjectAttach with the card's
            // transform and hidden until the grid holds GetPoints children. With 5 orbs and 3
            // points, two are moved. Orbs are never added.
            Transform lChild = m_BallGrid.transform.GetChild(0);
            lChild.ObjectAttach(transform);
            lChild.gameObject.SetActive(false); // fixes a scaling bug
        }
        m_BallGrid.Reposition();

        // sprite
        if (UI.Instance != null)
        {
            UI.Instance.SetSprite(m_Sprite, lMissionData.GetSpriteName());
        }
        
        // corners and colour
        m_CardColourSprite.color = m_NormalColour;

        // Rare missions get the rare colour and corner; every other type gets the normal colour
        // and no corner.
        switch(lMissionData.m_MissionType)
        {
            case Mission.EMissionType.Rare:
                {
                    m_CardColourSprite.color = m_RareColour;
                    m_RareCorner.SetActive(true);
                    break;
                }
            default:
                {
                    m_CardColourSprite.color = m_NormalColour;
                    m_RareCorner.SetActive(false);
                    break;
                }
        }

        // button
        if( lShowAsComplete)
        {
            m_SkipButton.gameObject.SetActive(false);
        }
        else
        {
            // The button shows only when a skip delegate exists, and its onClick list is replaced
            // rather than appended to.
            m_SkipButton.gameObject.SetActive(lSkipDelegate != null);
            m_SkipButton.onClick = new System.Collections.Generic.List<EventDelegate>() { lSkipDelegate };
        }

        // Clear any darkening and start fully transparent; nothing in Init fades the card back in.
        Darken(0f);
       
        // card alpha
        m_CardBase.alpha = 0f;
    }

    /// <summary>
    /// Only the top card keeps its skip button enabled and shows its goal and progress bar.
    /// </summary>
    public void SetCardOnTop(bool lOnTop)
    {
        m_SkipButton.enabled = lOnTop;
        m_ProgressBar.gameObject.SetActive(lOnTop);
        m_GoalLabel.gameObject.SetActive(lOnTop);

    }

    public Vector3 GetCardPos()
    {
        return m_CardBase.transform.localPosition;
    }

    public void Darken(float lValue)
    {

        m_Darken.alpha = lValue;
    }
    
    // Tween Out
    public void TweenPosition(Vector3 lFrom, Vector3 lTo, float lDelay = 0f, EventDelegate lOnComplete = null)
    {
        m_PositionTween.from = lFrom;
        m_PositionTween.to = lTo;
        m_PositionTween.delay = lDelay;
        // A null lOnComplete clears any earlier finish callback.
        m_PositionTween.onFinished = lOnComplete == null? null : new System.Collections.Generic.List<EventDelegate>() { lOnComplete };
        // Resetting before playing makes every call restart from lFrom, even if the tween has
        // already run.
        m_PositionTween.ResetToBeginning();  
        m_PositionTween.PlayForward();
    }
    
    public void TweenAlpha(float lFrom, float lTo, float lDelay = 0f, EventDelegate lOnComplete = null)
    {
        // A negative lFrom means start from the card's current alpha, so a fade can continue from
        // wherever it is.
        if(lFrom < 0f)
        {
            lFrom = m_CardBase.alpha;
        }
        
        m_AlphaTween.from = lFrom;
        m_AlphaTween.to = lTo;
        m_AlphaTween.delay = lDelay;
        m_AlphaTween.onFinished = new System.Collections.Generic.List<EventDelegate>() { lOnComplete };
        m_AlphaTween.ResetToBeginning();  
        m_AlphaTween.PlayForward();
    }
    
    public void SetPosition(Vector3 lPosition)
    {
        m_CardBase.transform.localPosition = lPosition;
    }
    
    public void SetAlpha(float lAlpha)
    {
        m_CardBase.alpha = lAlpha;
    }

    /// <summary>
    /// Returns the first still-active Anchor child found in grid order, or null when there is none.
    /// </summary>
    public GameObject GetPointBall()
    {
        for(int i = 0; i < m_BallGrid.transform.childCount; ++i)
        {
            Transform lChild = m_BallGrid.transform.GetChild(i);
            Transform lAnchor = lChild.transform.FindChild("Anchor");
            
            if(lAnchor != null && lAnchor.gameObject.activeSelf)
            {
                return lAnchor.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// The rare corner serves as the gem for Rare missions; other types have none.
    /// </summary>
    public GameObject GetGem()
    {
        if (m_Mission.m_MissionType == Mission.EMissionType.Rare)
        {
            return m_RareCorner;
        }

        return null;
    }

    /// <summary>
    /// The progress bar is drawn one depth above the card's panel, so it stays over the card.
    /// </summary>
    public void SetDepth(int lDepth)
    {
        GetComponent<UIPanel>().depth = lDepth;
        m_ProgressBar.SetDepth(lDepth + 1);
    }

    public void TransitionOut(float lAlphaDuration, float lPositionDuration, Vector3 lEndPosition)
    {
        if (m_Particles != null)
        {
            m_Particles.Play();
        }
        
            TweenAlpha(1f, 0f, 0f);
            m_AlphaTween.duration = lAlphaDuration;
            // The slide's finish callback destroys the whole card, so the card can't be reused
            // after TransitionOut.
            TweenPosition(Vector3.zero, lEndPosition, 0f, new EventDelegate(TransitionOutCompleteCallback));
            m_PositionTween.duration = lPositionDuration;
    }
   
    public void TransitionOutCompleteCallback()
    {
        Destroy(gameObject);
    }
}
