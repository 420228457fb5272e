/*
 * Moves the reel's child sprites either along a vertical strip or around a circular arc centred on
 * the reel, driven by one accumulated offset, with each symbol spaced by SymbolsPadding. Awake
 * collects the children, treats the first as the relevant symbol, gives it the losing texture and
 * builds a dimmed and a glowing material copy. Update advances the offset every frame until the
 * state is Stopped. StopSpinning, called directly or after a delay through RequestReelToStop,
 * switches to Stopping, and from then on the relevant symbol's offset is tested against the stop
 * position. On a match the offset is corrected, materials are assigned by winning status and
 * EventOnStop is raised.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
public class VVJackpotReel : MonoBehaviour
{

    #region Types
    /// <summary>
    /// Signature for EventOnStop, which is raised after the relevant symbol has reached its stop
    /// position and the materials have been swapped.
    /// </summary>
    public delegate void DelOnStop();
    #endregion

    #region Events
    public event DelOnStop EventOnStop;
    #endregion

    #region Fields

    #region Serialized Fields
    [Header("Reel Properties")]
    public float Radius = 5.0f;
    /// <summary>
    /// Amount m_Accumulator grows per second: radians per second on the arc, world units per second
    /// on the middle reel.
    /// </summary>
    public float Speed = 3.0f;
    public float SymbolsPadding = 0.5f;
    public float StartingLocation = 0.5f;
    /// <summary>
    /// On the arc, the angle in radians where the relevant symbol stops; on the middle reel, a Y
    /// offset above the reel's position.
    /// </summary>
    public float RelevantSymbolStopPosition = 0.5f;
    /// <summary>
    /// Wrap period of the offset: a length for the middle reel, and a multiple of PI radians for
    /// the arc, so 2 gives a full turn.
    /// </summary>
    public float Radian = 2.0f;
    [SerializeField]
    private float TOLERANCE_VAL = 0.01f;
    /// <summary>
    /// Seconds RequestReelToStop waits before StopSpinning runs.
    /// </summary>
    public float PresentationInterval = 0.5f;
    public float PresentationSpeedControl = 1.0f;
    [SerializeField]
    private int Steps = 50;

    [SerializeField]
    private GameObject[] m_Symbols;
    [SerializeField]
    private bool bInverseSpeed;
    [SerializeField]
    private JackpotSymbolSO LosingSymbolInfo;
    #endregion
    public bool bRequiresClimax;

    #region Debug
    [Header("Debug Category")]
    [SerializeField]
    private bool bPreviewStartingLocation;
    [SerializeField]
    private bool bPreviewRelevantSymbolStopLocation;
    [SerializeField]
    private bool bPreviewArc;
    [SerializeField]
    private bool bMiddleReel;
    [SerializeField]
    private float m_Accumulator;
    #endregion
    #endregion


    #region Private Fields
    [SerializeField]
    private GameObject RelevantSymbol;
    [SerializeField]
    private JackpotReelState m_CurrentState;
    private Vector3 m_RelevantStopLocationVector3;
    /// <summary>
    /// Set to +1 or -1 from bInverseSpeed in Awake; it flips both the travel direction and the
    /// direction symbols are laid out in.
    /// </summary>
    private int m_Inverse;



    //Material Stuffs
    private Material m_CurrentSpriteMaterialData;
    private Material m_NotRelevantSymbolMaterial;
    private Material m_RelevantSymbolMaterial;

    //Draw Preview;
    private Vector3 CurrentCoordinate;
    private Vector3 PreviousCoordinated;
    private const float PI = 3.1415927f;
    #endregion

    #region Public Properties
    /// <summary>
    /// Set only by SetAsWinningReel; it decides whether the relevant symbol gets the glowing
    /// material when the reel stops.
    /// </summary>
    public bool bWinningReel
    {
        get;
        private set;
    }
    #endregion

    #region MonoBehaviour Callbacks
    void Awake()
    {
        m_Inverse = (bInverseSpeed) ? -1 : 1;
        m_CurrentState = JackpotReelState.None;

        // Children are collected in hierarchy order at runtime, replacing any serialized array, so
        // child order sets each symbol's padding index.
        m_Symbols = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; ++i)
        {
            m_Symbols[i] = transform.GetChild(i).gameObject;
        }
        //the child of reel object should be the default symbol that always stay in the middle
        RelevantSymbol = m_Symbols[0];

        // The stop target is a world point: straight above the reel for the middle reel, or on the
        // circle at angle RelevantSymbolStopPosition otherwise.
        if (bMiddleReel)
        {
            m_RelevantStopLocationVector3 = new Vector3(transform.position.x, transform.position.y + RelevantSymbolStopPosition, transform.position.z);

        }
        else
        {
            float CurrentX = Radius * Mathf.Cos(RelevantSymbolStopPosition) + transform.position.x;
            float CurrentY = Radius * Mathf.Sin(RelevantSymbolStopPosition) + transform.position.y;
            m_RelevantStopLocationVector3 = new Vector3(CurrentX, CurrentY, transform.position.z);
        }



        //grab the current used material, if there is no animation ever do, go dynamic and use that.
        ChangeRelevantSymbolTexture(ref LosingSymbolInfo.SymbolTexture);

        // Renderer.material gives a per-renderer instance; both copies below start from it, so
        // they share its shader and differ in one property each.
        m_CurrentSpriteMaterialData = GetComponentInChildren<SpriteRenderer>().material;
        m_NotRelevantSymbolMaterial = new Material(m_CurrentSpriteMaterialData);
        m_NotRelevantSymbolMaterial.SetFloat("_Opacity", 0.5f);

        m_RelevantSymbolMaterial = new Material(m_CurrentSpriteMaterialData);
        m_RelevantSymbolMaterial.SetFloat("_EmissivePower", 3.0f);
    }

    void Start()
    {
        // Spinning begins as soon as the reel is enabled, with no outside call.
        StartSpinning();
    }

    void Update()
    {
        // Once Stopped, nothing moves the symbols again unless StartSpinning changes the state.
        if (m_CurrentState == JackpotReelState.Stopped)
        {
            return;
        }

        SpinReel();



    }
    #endregion

    #region Functions
    private void OnDrawGizmosSelected()
    {
        if (bPreviewStartingLocation)
        {
            Gizmos.color = Color.red;

            if (bMiddleReel)
            {
                // Marks where the first five symbols start, using the same spacing formula as
                // SpinReel with a zero offset.
                for (int i = 0; i < 5; ++i)
                {
                    float RawYCoor = SymbolsPadding * i * m_Inverse + StartingLocation + transform.position.y;

                    Gizmos.DrawSphere(new Vector3(transform.position.x, RawYCoor, transform.position.z), 0.1f);
                }
            }
            else
            {


                for (int i = 0; i < 5; ++i)
                {
                    float CurrentX = Radius * Mathf.Cos(SymbolsPadding * i * m_Inverse + StartingLocation) + transform.position.x;
                    float CurrentY = Radius * Mathf.Sin(SymbolsPadding * i * m_Inverse + StartingLocation) + transform.position.y;

                    Gizmos.DrawSphere(new Vector3(CurrentX, CurrentY, transform.position.z), 0.1f);
                }
            }
        }

        if (bPreviewRelevantSymbolStopLocation)
        {
            Gizmos.color = Color.black;
            float PreviewRelevantX = 0.0f;
            float PreviewRelevantY = 0.0f;

            if (bMiddleReel)
            {
                PreviewRelevantX = transform.position.x;
                PreviewRelevantY = transform.position.y + RelevantSymbolStopPosition;
            }
            else
            {
                PreviewRelevantX = Radius * Mathf.Cos(RelevantSymbolStopPosition) + transform.position.x;
                PreviewRelevantY = Radius * Mathf.Sin(RelevantSymbolStopPosition) + transform.position.y;
            }
            Gizmos.DrawSphere(new Vector3(PreviewRelevantX, PreviewRelevantY, transform.position.z), 0.1f);
        }

        if (bPreviewArc)
        {
            Gizmos.color = Color.green;
            if (bMiddleReel)
            {
                // Unlike the stop target, this Y is not offset by the reel's position; the
                // remainder covers five paddings wrapped by Radian.
                Vector3 Direction = new Vector3(transform.position.x, StartingLocation + 5.0f * SymbolsPadding * m_Inverse % Radian, transform.position.z);
                Gizmos.DrawLine(transform.position, Direction);
            }
            else
            {


                // The arc spans Radian*PI radians split into Steps segments, each drawn from the
                // previous point to the next.
                float Distance = Radian * PI / Steps;
                for (int i = 0; i < Steps; ++i)
                {
                    PreviousCoordinated = CurrentCoordinate;
                    float CurrentY = Radius * Mathf.Sin(Distance * i * m_Inverse + StartingLocation) + transform.position.y;
                    float CurrentX = Radius * Mathf.Cos(Distance * i * m_Inverse + StartingLocation) + transform.position.x;
                    CurrentCoordinate = new Vector3(CurrentX, CurrentY, transform.position.z);
                    Gizmos.DrawLine(PreviousCoordinated, CurrentCoordinate);
                }
            }
        }

    }

    public void SetAsWinningReel(ref Texture2D NewTexture)
    {
        bWinningReel = true;

        ChangeRelevantSymbolTexture(ref NewTexture);
    }

    public void ChangeRelevantSymbolTexture(ref Texture2D NewTexture)
    {
        // Sprite.Create reuses the current sprite's rect with a centred pivot, so the new texture
        // must contain that rect.
        SpriteRenderer CurrentRenderer = RelevantSymbol.GetComponent<SpriteRenderer>();
        Sprite CurrentSprite = Sprite.Create(NewTexture, CurrentRenderer.sprite.rect, new Vector2(0.5f, 0.5f));
        CurrentRenderer.sprite = CurrentSprite;
    }

    /// <summary>
    /// Starter for reel to start spinning.
    /// </summary>
    public void StartSpinning()
    {
        m_CurrentState = JackpotReelState.Spinning;
    }

    /// <summary>
    /// Starter for reel to stop spinning.
    /// </summary>
    public void StopSpinning()
    {
        m_CurrentState = JackpotReelState.Stopping;
    }

    /// <summary>
    /// Time to request reel to stop spin.
    /// </summary>
    public void RequestReelToStop()
    {
        // Invoke looks the method up by name, so renaming StopSpinning silently breaks the delayed
        // stop.
        Invoke("StopSpinning", PresentationInterval);
    }

    public void SimulateClimaxEvent()
    {
        if (m_CurrentState == JackpotReelState.Stopped)
        {
            return;
        }

        // PI*Radius is half the circle's circumference; for example, control 1, deltaTime 0.02 and
        // Radius 5 add 0.01*15.71, about 0.157, per call. The method reschedules itself one frame
        // later, so the speed keeps rising until the reel stops.
        Speed += (PresentationSpeedControl * Time.deltaTime / 2) * (PI * Radius);
        Invoke("SimulateClimaxEvent", Time.deltaTime);
    }

    private void CheckForRelevantSymbolCollision()
    {
        if (bMiddleReel)
        {
            // The padding term is multiplied by the relevant symbol's index 0, so this is just the
            // raw offset.
            float RelevantValues = m_Accumulator + SymbolsPadding * 0 * m_Inverse;
            float Minusing = (transform.position.y + RelevantSymbolStopPosition);



            // % binds before + and -, so this is StartingLocation + (offset % Radian) minus the
            // target Y. Example: Speed 3 and deltaTime 0.02 give a tolerance of max(0.01, 0.06) =
            // 0.06; with StartingLocation 0.5, reel Y 0, stop 0.5 and offset 0.04, the gap is
            // 0.04, so the reel stops.
            if (System.Math.Abs(StartingLocation + RelevantValues % Radian - Minusing) <= Mathf.Max(TOLERANCE_VAL, Mathf.Abs(Time.deltaTime * Speed)))
            {
                OnReelStopSpinning();
            }
        }
        else
        {
            float RelevantValues = m_Accumulator + SymbolsPadding * 0 * m_Inverse;
            // Angular gap between the relevant symbol's wrapped angle and the stop angle; because
            // the tolerance grows with each frame's travel, a single frame's step cannot skip over
            // the window.
            float Result = ((RelevantValues % (PI * Radian)) + StartingLocation) - RelevantSymbolStopPosition;

            if (System.Math.Abs(Result) <= Mathf.Max(TOLERANCE_VAL, Mathf.Abs(Time.deltaTime * Speed)))
            {
                OnReelStopSpinning();
            }
        }
    }

    /// <summary>
    /// Finalize visual when reel stopped spinning.
    /// </summary>
    private void OnReelStopSpinning()
    {
        // The state becomes Stopped first, so Update halts from the next frame and
        // SimulateClimaxEvent stops rescheduling itself.
        m_CurrentState = JackpotReelState.Stopped;
        SnapSymbolToStopPosition();
        ChangeSymbolsMaterial();
        if (EventOnStop != null)
        {
            EventOnStop();
        }
    }

    /// <summary>
    /// Change all symbols material data into the currently in-use material in the begining
    /// </summary>
    private void ChangeSymbolsMaterial()
    {
        for (int i = 0; i < m_Symbols.Length; ++i)
        {
            GameObject CurrentObject = m_Symbols[i];
            SpriteRenderer CurrentRenderer = CurrentObject.GetComponent<SpriteRenderer>();


            if (CurrentObject == RelevantSymbol)
            {
                // Only a winning reel's relevant symbol glows; on a losing reel it keeps the
                // original material, and every other symbol is dimmed.
                CurrentRenderer.material = (bWinningReel) ? m_RelevantSymbolMaterial : m_CurrentSpriteMaterialData;
            }
            else
            {
                CurrentRenderer.material = m_NotRelevantSymbolMaterial;
            }
        }
    }

    private void SnapSymbolToStopPosition()
    {
        float RawYCoord = 0.0f;
        if (bMiddleReel)
        {


            float RelevantValues = m_Accumulator + SymbolsPadding * 0 * m_Inverse;
            float MathMinusing = (transform.position.y + RelevantSymbolStopPosition);
            // Same gap as in CheckForRelevantSymbolCollision; subtracting it from the accumulator
            // brings the relevant symbol onto the target.
            RawYCoord = StartingLocation + RelevantValues % Radian - MathMinusing;


        }
        else
        {
            float RelevantValues = m_Accumulator + SymbolsPadding * 0 * m_Inverse;
            float Result = ((RelevantValues % (PI * Radian)) + StartingLocation) - RelevantSymbolStopPosition;


            RawYCoord = Result;

        }
        // This corrects only the offset. The calling SpinReel loop checks symbol 0 before it
        // places any symbol, so the whole reel is placed with the corrected offset in that same
        // frame.
        m_Accumulator -= RawYCoord;
    }

    /// <summary>
    /// Reel's main movement function depending on which reel.
    /// </summary>
    private void SpinReel()
    {
        // With m_Inverse at -1 the accumulator goes negative, and C#'s % keeps the dividend's
        // sign, so wrapped offsets then lie between -Radian and 0.
        m_Accumulator += (Time.deltaTime * Speed) * m_Inverse;


        int Index = 0;

        if (bMiddleReel)
        {
            foreach (GameObject Symbol in m_Symbols)
            {
                if (m_CurrentState == JackpotReelState.Stopping && Symbol == RelevantSymbol)
                {
                    CheckForRelevantSymbolCollision();
                }

                // Symbol i sits SymbolsPadding*i further along, wrapped by Radian; Y is set in
                // world space from StartingLocation, while X and Z are kept.
                float RawYCoor = StartingLocation + ((m_Accumulator + SymbolsPadding * Index * m_Inverse) % Radian);
                Symbol.transform.position = new Vector3(Symbol.transform.position.x, RawYCoor, Symbol.transform.position.z);
                ++Index;
            }
        }
        else
        {
            foreach (GameObject Symbol in m_Symbols)
            {
                if (m_CurrentState == JackpotReelState.Stopping && Symbol == RelevantSymbol)
                {
                    CheckForRelevantSymbolCollision();
                }

                // Angle in radians, wrapped by PI*Radian and then shifted by StartingLocation; for
                // example, Radius 5 and angle 0.5 place the symbol about (4.39, 2.40) from the
                // reel.
                float RawAngle = (((m_Accumulator + SymbolsPadding * Index * m_Inverse) % (PI * Radian))) + StartingLocation;

                float CurrentX = Radius * Mathf.Cos(RawAngle) + transform.position.x;
                float CurrentY = Radius * Mathf.Sin(RawAngle) + transform.position.y;
                Symbol.transform.position = new Vector3(CurrentX, CurrentY, Symbol.transform.position.z);
                ++Index;
            }
        }

    }
    #endregion

} //class

}
