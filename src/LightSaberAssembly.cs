/*
 * Runs a minigame in which spawned lightsaber parts float up on an attention reading from
 * ThinkGearData and then assemble themselves into a saber. Start calls Initialize, which spawns
 * one part per slot from the player's saved choices. Update then runs a state machine. In Lift the
 * smoothed attention must stay at or above a difficulty threshold long enough, and the stat
 * tracker then picks an assembly behaviour. Assemble steps m_partsCounter through stages, each
 * pairing a move method driven by an eased 0..1 timer with an End method that advances the
 * counter, records new start poses and freezes parts once the timer is exactly 1. Losing attention
 * falls back to Lift, and after assembly the holder turns, the blade ignites and the saber spins
 * until the win is recorded and the next minigame loads.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the behavior of the Lightsaber in the Lightsaber Assembly game
/// </summary>
public class LightSaberAssembly : MonoBehaviour {
    /// <summary>
    /// Blade effect. Awake caches its transform and Initialize reparents it onto the cap part.
    /// ShowLightsaberLightsaber later calls Ignition on it every frame.
    /// </summary>
    [SerializeField]
    [Header("Etc")]
    private ParticlesLightsaber m_particlesLightsaber;
    /// <summary>
    /// Indexed by a selection index taken from GetLightsaberParts, so it needs an entry for every
    /// selection value the player can save.
    /// </summary>
    [SerializeField]
    private Material[] m_lightsaberPartsDiffuse;

    /// <summary>
    /// Set in Awake, so a newer instance overwrites any earlier one.
    /// </summary>
    public static LightSaberAssembly instance;
    /// <summary>
    /// True from Awake until EnableInput runs, either from the delayed Invoke in Start or early
    /// from cancelIntro.
    /// </summary>
    public bool bIsIntroPlaying;
    private Transform m_tLightsaberBlade;
    private Material m_lightsaberBladeMaterial;
    /// <summary>
    /// Returned by the stat tracker when Lift completes. It selects which stage methods each
    /// Assemble case runs and is read once per transition.
    /// </summary>
    private AssemblyBehavior m_assemblyBehavior;
    /// <summary>
    /// Taken from this GameObject in Start and used for background loops and gameplay clips.
    /// </summary>
    private SoundManager m_minigameSoundManager;

    /// <summary>
    /// true if parts assemble themselves.
    /// </summary>
    private bool m_bIsAssembling;
    /// <summary>
    /// used to check if part is composing the lightsaber for the first time.
    /// </summary>
    private bool m_bHasFirstLift;

    /// <summary>
    /// Own transform. Some stages parent parts here so that rotations of the holder do not carry
    /// them along.
    /// </summary>
    private Transform m_t;
    /// <summary>
    /// First child of this object. Its first m_length children give each slot its target 1 and its
    /// spawn x/z, and the next m_length children give target 2. The spawned parts are also parented
    /// under it.
    /// </summary>
    private Transform m_tPositionsHolder;
    private AssemblyState m_assemblyState;
    /// <summary>
    /// One entry per slot with fixed roles, as GetPrefab shows: 3 is the crystal, 2 the inside
    /// piece, and 0, 1, 4 and 5 are the outer pieces.
    /// </summary>
    private LightSaberPart[] m_lightSaberPart;

    private Crystal m_crystal;

    /// <summary>
    /// Half the holder's child count, rounded, so 12 children give 6. The six-entry weight array
    /// and the fixed indexes 0 to 5 used everywhere assume exactly six.
    /// </summary>
    private int m_length;
    /// <summary>
    /// Smoothed attention. It is 0 whenever the raw reading is below the threshold, otherwise it
    /// moves between m_baseLevel and the latest reading.
    /// </summary>
    private float m_attentionLevel;
    /// <summary>
    /// Assembly stage index. Stage End methods increment it, and losing attention resets it to 0.
    /// </summary>
    private int m_partsCounter;
    /// <summary>
    /// Keeps the win block in RotateLightsaber to a single run, because the timer stays clamped at
    /// 1 after it fires.
    /// </summary>
    private bool m_bHasWon;
    /// <summary>
    /// Set by EnableInput. Until then Update returns at once.
    /// </summary>
    private bool m_enabled;
    /// <summary>
    /// Normalised 0..1 progress of the current stage, advanced by RunTimer. Lift instead adds raw
    /// seconds to it and compares them with m_maxTimer.
    /// </summary>
    private float m_timer;
    /// <summary>
    /// Second normalised clock for GradualShifts stages that overlap a following stage. ResetTimers
    /// decides which index clears it.
    /// </summary>
    private float m_timer2;
    private float m_currentAssemblyTime;
    /// <summary>
    /// Seconds since the last shake tick, capped at 0.05 by RunShakeTimer.
    /// </summary>
    private float m_shakeTimer;
    /// <summary>
    /// Attention level at the end of the previous Lift frame. ApplyRandomRot compares it with the
    /// current level to detect a restart.
    /// </summary>
    private float m_prevForceStrength;
    /// <summary>
    /// Horizontal orbit radii of parts 1 and 4 around the crystal, measured in
    /// ConfidentSwitchTopEnd just before the circular move.
    /// </summary>
    private float m_radius1;
    private float m_radius2;
    /// <summary>
    /// Waypoints passed between consecutive stages: an End method fills them and the next stage's
    /// move method reads them. What each holds depends on the behaviour.
    /// </summary>
    private Vector3 m_pos1;
    private Vector3 m_pos2;
    private Vector3 m_pos3;
    private Vector3 m_pos4;
    private Vector3 m_crystalInitScale;
    /// <summary>
    /// Holder scale captured when assembly finishes. RotateToVertical shrinks from it.
    /// </summary>
    private Vector3 m_initScale;
    /// <summary>
    /// Holder euler angles that RotateToVertical starts from. Every path into that state refreshes
    /// it, and ShowLightsaberLightsaber refreshes it again.
    /// </summary>
    private Vector3 m_initEuler;
    /// <summary>
    /// RotateToVertical moves the holder toward this point plus 1.5 up. That is the holder's start
    /// position shifted by (0, -0.75, +3) overall.
    /// </summary>
    private Vector3 m_centerPos;
    private Quaternion m_initRot;

    /// <summary>
    /// Attention units per second the smoothed level may move toward the raw reading. This and the
    /// other serialized defaults here are replaced by inspector values.
    /// </summary>
    [Header("GameParams")]
    [SerializeField]
    private float m_accumulationSpeed = 50f;
    /// <summary>
    /// Seconds of unbroken above-threshold attention Lift needs before assembly starts.
    /// </summary>
    [SerializeField]
    private float m_maxTimer = 25f;
    /// <summary>
    /// World y that ApplyUpwardForce pulls each part toward.
    /// </summary>
    [SerializeField]
    private float m_height = -3f;
    /// <summary>
    /// Cap on upward speed in ApplyUpwardForce. Twice this value caps total speed in
    /// MoveHorizontalPositionToTarget.
    /// </summary>
    [SerializeField]
    private float m_terminalVelocity = 0.3f;
    /// <summary>
    /// Uniform factor multiplied into every spawned part's prefab scale.
    /// </summary>
    [SerializeField]
    private float m_scale = 0.22f;

    /// <summary>
    /// Attention threshold for the saved difficulty. It is read when the component is constructed,
    /// so GameData.instance must already exist then. EnableInput passes it to the UI divided by
    /// 100.
    /// </summary>
    private readonly int m_baseLevel = Constants.ASSEMBLY_MINDWAVE_BASE[ (int)GameData.instance.GetDifficultySetting() ];

    /// <summary>
    /// Confident stage durations in seconds, indexed by m_partsCounter 0 to 6. The defaults sum to
    /// 11 s.
    /// </summary>
    [SerializeField]
    [Header("LSAssembly")]
    private float[] m_confidentAssembleTimes = { 2f, 1f, 2f, 2f, 2f, 1f, 1f };
    /// <summary>
    /// GradualShifts durations. Index 1 drives m_timer2 through stages 0 and 1, index 5 drives
    /// m_timer2 through stages 3 and 4, and index 6 serves stage 5. The defaults sum to 17 s.
    /// </summary>
    [SerializeField]
    private float[] m_gradualShiftsAssembleTimes = { 3f, 2f, 5f, 1.5f, 1f, 2.5f, 2f };
    /// <summary>
    /// Gradual durations, one per stage 0 to 8. The defaults sum to 24 s.
    /// </summary>
    [SerializeField]
    private float[] m_gradualAssembleTimes = { 3f, 4f, 2f, 2f, 2f, 2f, 3f, 2f, 4f };

    private float[] m_maxAssemblyTimeLength = new float[3];
    /// <summary>
    /// Blade local y offset under the cap, indexed by the cap's selection index. Six entries, so
    /// that index must be 0 to 5.
    /// </summary>
    private float[] m_lightsaberBladeLocYPos = new float[] { 0.7f, 0.39f, 0.3f, 0.4f, 1.9f, 0.75f };
    /// <summary>
    /// Blade local x and z scale for the same cap selection index, paired with the y offsets above.
    /// </summary>
    private float[] m_lightsaberBladeLocXZScale = new float[] { 1.6f, 1.1f, 1.4f, 1.1f, 1.2f, 1.5f };

    /// <summary>
    /// Start fills indexes 0 to 2 with the summed durations of Gradual, GradualShifts and
    /// Confident.
    /// </summary>
    private float[] m_totalAssemblyTimes = new float[7];

    /// <summary>
    /// Seconds for the holder turn in RotateToVertical.
    /// </summary>
    [SerializeField]
    [Header( "LSRotateToVertical" )]
    private float m_rotateToVerticalTime = 3f;
    /// <summary>
    /// Holder scale multiplier, reached halfway through RotateToVertical.
    /// </summary>
    private float m_lightsaberTargetScale = 0.8f;

    /// <summary>
    /// Seconds the ignition state lasts before the spin starts.
    /// </summary>
    [Header( "LSShowBlade" )]
    [SerializeField]
    private float m_showLightsaberTime = 0.15f;

    /// <summary>
    /// Seconds of spinning in RotateLightsaber before the win is recorded.
    /// </summary>
    [SerializeField]
    [Header( "LSRotation" )]
    private float m_outTimer = 10f;
    /// <summary>
    /// Degrees per second added to the holder's Y angle while it spins.
    /// </summary>
    [SerializeField]
    private float m_rotateSpeed = 50f;

    /// <summary>
    /// Common end orientation for assembled parts. Quaternion.Lerp normalises its result, so this
    /// works out to about a 90-degree turn about Z.
    /// </summary>
    private Quaternion m_rightQuaternion = new Quaternion( 0f, 0f, 0.7f, 0.7f );

    /// <summary>
    /// Eighteen rows, three per selection index, and sixteen columns. Initialize reads row
    /// selection×3 plus an offset: offset 0 for slot 5, 1 for slot 4 and 2 for slot 0. The column
    /// comes from another slot's selection.
    /// </summary>
    private float[,] m_scaleMatrix = new float[,] { // each 3 rows contain scaling of the first 4 lightsaber group when:
                                                       // row 1: crystal is selected
                                                       // row 2: bevel is selected
                                                       // row 3: hilt is selected
                                                       // value -1 means no scaling
                                                       // indexes 0 to 3 = crystals, 4 to 7 = bevels, 8 to 11 = long_hilt, 12 to 15 = short_hilt 
        {   1f, 1f, 1f,-1f,
        0.853f,-1f,0.789f, -1f,
        1.044f,-1f, 1.044f,-1f,
        -1f,-1f,-1f,-1f },
        {   1f,1f,-1f, 1f,
        -1f, 0.91f,-1f, 1.164f,
        -1f, 1.164f,-1f, 1.164f,
        -1f, 1.157f,-1f, 0.953f },
        {   1f, 1f,-1f, 1f,
        -1f, 0.857f,-1f, 1.125f,
        -1f,  1.125f,-1f, 1f,
        -1f, 1.072f,-1f, 0.908f },
        {   1.203f,-1f, 1f, 1f,
        1f,-1f, 1.146f,-1f,
        1.367f,-1f,  1.367f,-1f,
        -1f,-1f,-1f,-1f },
        {  -1f, 1.216f, 1f, 1f,
        -1f, 1f,-1f,  1.396f,
        -1f,  1.396f,-1f, 1.204f,
        -1f, 1.281f,-1f, 1.018f },
        {  -1f,  1f, 1f, 1f,
        -1f, 1f,-1f, 1.359f,
        -1f, 1.359f,-1f,  1.169f,
        -1f, 1.261f,-1f, 1.026f },
        {    1.231f,-1f, 1.067f,-1f,
        1f, 1f, 1.067f,-1f,
        1.307f,-1f,  1.186f,-1f,
        -1f,-1f,-1f,-1f },
        {    -1f, 1.046f,-1f, 1.255f,
        1f, 1f,-1f, 1.255f,
        -1f,  1.255f,-1f, 0.945f,
        -1f, 1.21f,-1f, 1f },
        {  -1f, 1.226f,-1f, 1.238f,
        1f, 1f, -1f, 1.238f,
        -1f, 1.238f,-1f, 1.102f,
        -1f, 1.214f,-1f, 1f },
        {  1f,-1f, 1f, -1f,
        0.834f,-1f, 1f, 1f,
        1.138f,-1f, 1f,  -1f,
        -1f,-1f,-1f,-1f },
        {  -1f, 0.928f,-1f, 0.897f,
        -1f, 0.757f, 1f, 1f,
        -1f, 1f,-1f, 0.903f,
        -1f, 0.896f,-1f, 0.786f},
        {  -1f, 1f,-1f, 0.844f,
        -1f, 0.757f, 1f, 1f,
        -1f,  1f,-1f,  0.893f,
        -1f,  1f,-1f, 0.757f },
        {   0.788f,-1f, 0.741f, -1f,
        0.782f,-1f, 0.768f, -1f,
        1f, 1f, 0.840f,-1f,
        -1f,-1f,-1f,-1f },
        {   -1f, 0.785f,-1f, 0.809f,
        -1f, 0.843f,-1f, 0.931f,
        1f, 1f,-1f,  0.835f,
        -1f, 0.906f,-1f, 0.805f },
        {  -1f, 0.890f,-1f, 0.950f,
        -1f, 0.743f,-1f, 0.914f,
        1f, 1f, -1f, 0.808f,
        -1f, 0.883f,-1f, 0.731f },
        {  1f,-1f, 0.868f,-1f,
        0.875f,-1f, 0.828f,-1f,
        1.161f,-1f,  1f,   1f,
        -1f,-1f,-1f,-1f },
        {  -1f, 1.202f,-1f, 1f,
        -1f, 0.959f,-1f, 1.385f,
        -1f, 1.319f,  1f, 1f,
        -1f, 1f,-1f, 0.867f },
        {  -1f, 1.119f,-1f, 1.034f,
        -1f, 0.933f,-1f, 1.213f,
        -1f, 1.213f,  1f, 1f,
        -1f, 1.083f,-1f, 0.958f } };

    /// <summary>
    /// A new instance starts at Lift, the enum default. Update moves Lift → Assemble →
    /// RotateToVertical → ShowLightsaberLightsaber → RotateLightsaber, and Assemble can drop back
    /// to Lift.
    /// </summary>
    private enum AssemblyState {
        Lift, // parts are lifted
        Assemble, // parts are descended and assembled in order
        Shrink,
        RotateToVertical, // rotates to vertical mode
        ShowLightsaberLightsaber, // shows the tip of the LSAssembly which is basically the tip of the Lightsaber
        RotateLightsaber, // rotates lightsaber after completion
        FinalPosition,
        FloatToOut
    }

    /// <summary>
    /// The blade transform must be cached here because Initialize, called from Start, reparents it
    /// under a spawned part, and Awake runs before any Start.
    /// </summary>
    private void Awake() {
        instance = this;
        bIsIntroPlaying = true;

        m_bIsAssembling = false;
        m_bHasFirstLift = false;

        m_tLightsaberBlade = m_particlesLightsaber.transform;
    }
    // Use this for initialization
    void Start() {
        // The holder's children must already be in place: Initialize reads them by index through
        // m_length.
        m_t = transform;
        m_tPositionsHolder = m_t.GetChild( 0 );
        // Example: 12 holder children give 6 slots, with children 0 to 5 as target 1 and 6 to 11
        // as target 2.
        m_length = Mathf.RoundToInt( m_tPositionsHolder.childCount * 0.5f );
        m_centerPos = m_tPositionsHolder.position - new Vector3( 0, 2.25f, -3f );
        m_initEuler = m_tPositionsHolder.eulerAngles;
        // Must run before anything below that reads m_lightSaberPart, such as the crystal lookup
        // and the rotation freeze.
        Initialize();
        // Input opens after the 22-second intro, unless cancelIntro cancels this call and runs
        // EnableInput first.
        Invoke( "EnableInput", 22f );
        m_minigameSoundManager = GetComponent<SoundManager>();
        m_minigameSoundManager.PlayGameplayClipAtIndex( 0, 1, 0.1f, 1, false, -1, false );

        int l_saberColor = GameData.instance.GetLightsaberColor();
        // A saved colour of 0 shows as blade colour 1. Any other value is cast straight to the
        // enum.
        m_particlesLightsaber.m_bladeColor = (ParticlesLightsaber.BladeColor)(l_saberColor == 0 ? 1 : l_saberColor);
        m_particlesLightsaber.CreateParticles();

        // Slot 3 is the crystal. The Crystal component may be missing, which is why it is checked
        // before use here and in RotateToVertical.
        m_crystal = m_lightSaberPart[ 3 ].GetTransform().GetComponent<Crystal>();
        if (m_crystal) {
            m_crystal.SetCrystalColor( GameData.instance.GetLightsaberColor(), 0f );
            m_crystal.ToggleHalo( true );
        }

        // Rotations stay frozen until the first qualifying Lift frame releases them, so parts
        // cannot tumble before lifting begins.
        for(int i = 0; i < m_lightSaberPart.Length; i++) {
            m_lightSaberPart[ i ].GetRigidbody().constraints = RigidbodyConstraints.FreezeRotation;
        }

        // assign length of any behaviors given parts count. This is just to enable us to switch dynamically between behaviors.
        // The 'gameplay' doesn't yet support this at the moment.
        for ( int i = 0; i < 3; i++ ) {
            // With the default arrays the three sums are 24 s (Gradual), 17 s (GradualShifts) and
            // 11 s (Confident).
            switch ( i ) {
                case 0:
                    for ( int j = 0; j < m_gradualAssembleTimes.Length; j++ ) {
                        m_totalAssemblyTimes[ i ] += m_gradualAssembleTimes[ j ];
                    }
                    break;
                case 1:
                    for ( int j = 0; j < m_gradualShiftsAssembleTimes.Length; j++ ) {
                        m_totalAssemblyTimes[ i ] += m_gradualShiftsAssembleTimes[ j ];
                    }
                    break;
                case 2:
                    for ( int j = 0; j < m_confidentAssembleTimes.Length; j++ ) {
                        m_totalAssemblyTimes[i] += m_confidentAssembleTimes[ j ];
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Spawns each slot's part below its assembly point, picks prefab and blade placement, and
    /// gives the part a new Rigidbody wrapped in a LightSaberPart. Slot i uses holder child i as
    /// target 1 and child i + m_length as target 2. Scale factors and materials are applied after
    /// the loop, once every slot has contributed.
    /// </summary>
    private void Initialize() {
        m_lightSaberPart = new LightSaberPart[ m_length ];
        Transform[] l_tAssemblyPositions = new Transform[ m_length ];
        Transform[] l_tTargetPositions = new Transform[ m_length ];

        float[] l_bodyScale = new float[] { 1f, 1f, 1f };
        // Rigidbody masses by slot. Six entries, so an m_length above 6 would index past the end.
        float[] l_weight = new float[] { 1.3f, 0.8f, 1f, 0.15f, 0.7f, 0.3f };

        // Four saved selection indexes. Slots map onto entries 0 to 3 through GetPartIndex, and
        // the matrix columns read entries 1 and 2 directly.
        int[] l_partsIndex = GameData.instance.GetLightsaberParts();

        for (int i = 0; i < m_length; i++) {
            // Maps a slot to an index into the player's chosen parts: slot 0 gives 3, 1 gives 2, 4
            // gives 1, 5 gives 0. Slots 2 and 3 fall to the default of 0. For those two slots
            // GetPrefab ignores the selection index, but l_partNum still equals 0 for them.
            int l_partNum = GetPartIndex( i );
            int l_partIndex = l_partsIndex[ l_partNum ];

            l_tAssemblyPositions[ i ] = m_tPositionsHolder.GetChild( i );
            l_tTargetPositions[ i ] = m_tPositionsHolder.GetChild( i + m_length );

            GameObject go = Instantiate( GetPrefab( i, l_partIndex ) );
            go.transform.SetParent( m_tPositionsHolder );
            // Keeps the assembly point's local x and z, but starts the part at local y −4 through
            // GetPosition.
            go.transform.localPosition = GetPosition( l_tAssemblyPositions[ i ].localPosition );
            // Because slots 2, 3 and 5 all yield l_partNum 0, the blade is reparented once for each
            // of them. It ends up under slot 5, the last one in the loop, with offsets taken from
            // that slot's selection index.
            if ( l_partNum == 0 ) {
                m_tLightsaberBlade.SetParent( go.transform );
                // The blade's Y scale is set to 0 here. Its offset and X/Z scale come from the
                // tables indexed by the cap's selection.
                m_tLightsaberBlade.localPosition = new Vector3( 0, m_lightsaberBladeLocYPos[ l_partIndex ], 0 );
                m_tLightsaberBlade.localScale = new Vector3( m_lightsaberBladeLocXZScale[l_partIndex], 0, m_lightsaberBladeLocXZScale[ l_partIndex ] );
                m_tLightsaberBlade.localEulerAngles = Vector3.zero;
            }
            // Multiplies the prefab's own scale. A blade already attached as a child is scaled
            // along with it.
            go.transform.localScale *= m_scale;
            // The crystal's scaled size is kept, and slot 2 takes no matrix factor, so only slots
            // 0, 4 and 5 reach the switch.
            if ( i == 3 ) { // crystal
                m_crystalInitScale = go.transform.localScale;
            } else if(i != 2) { //inside
                // Base row for this selection. The case adds the row offset, so selection 2 reads
                // rows 6, 7 or 8.
                int l_arrayIndex = l_partIndex * 3;
                // Slot 0 reaches case 3, which sets the factor for slot 0. Slot 4 reaches case 1,
                // which sets the factor for slot 5. Slot 5 reaches case 0, which multiplies that
                // same slot 5 factor. Slot 1 yields l_partNum 2 and has no case, so it takes no
                // factor.
                switch ( l_partNum ) {
                    case 0:
                        // Example with selections {0, 2, 1, x}. Slot 4 has selection 2 and reads
                        // row 7, column 1×2+1 = 3, which sets factors 1 and 2 to 1.255. Slot 5 has
                        // selection 0 and reads row 0, column 2×2 = 4, so factor 2 becomes 1.255 ×
                        // 0.853 ≈ 1.071.
                        int l_index = l_partsIndex[ 1 ] * 2;
                        l_bodyScale[ 2 ] *= m_scaleMatrix[ l_arrayIndex, l_index ];
                        break;
                    case 1:
                        l_index = ( l_partsIndex[2] * 2 ) + 1;
                        l_bodyScale[ 1 ] = m_scaleMatrix[l_arrayIndex+1, l_index];
                        l_bodyScale[ 2 ] = m_scaleMatrix[ l_arrayIndex + 1, l_index ];
                        break;
                    case 3:
                        l_index = ( l_partsIndex[2] * 2 ) + 1;
                        l_bodyScale[ 0 ] = m_scaleMatrix[l_arrayIndex+2, l_index];
                        break;
                }
            }
            // X is always 0.25 × 360 = 90 degrees. Y and Z are random in 0 to 360, so every run
            // starts with different orientations.
            go.transform.eulerAngles = new Vector3( 0.25f, Random.value, Random.value ) * 360f;
            // LightSaberPart is a struct. Storing it in the array and calling its setters on the
            // array element is what makes later changes to its fields persist.
            m_lightSaberPart[ i ] = new LightSaberPart( go.transform, go.AddComponent<Rigidbody>(),
                l_tAssemblyPositions[ i ], l_tTargetPositions[ i ] );
            m_lightSaberPart[ i ].SetCollider( true );
            // Mass by slot. Drag 0.5 damps the lift and horizontal forces applied in Update.
            m_lightSaberPart[ i ].GetRigidbody().mass = l_weight[ i ];
            m_lightSaberPart[ i ].GetRigidbody().drag = 0.5f;
        }
        // Applied after the loop because factor 2 is final only once slot 5, the last slot, has
        // run.
        m_lightSaberPart[ 0 ].GetTransform().localScale *= l_bodyScale[ 0 ];
        m_lightSaberPart[ 4 ].GetTransform().localScale *= l_bodyScale[ 1 ];
        m_lightSaberPart[ 5 ].GetTransform().localScale *= l_bodyScale[ 2 ];

        // Materials follow the same slot-to-selection mapping as GetPartIndex: slot 5 gets entry
        // 0, slot 4 entry 1, slot 1 entry 2 and slot 0 entry 3. These parts need a Mesh child for
        // SetMaterial to work. Slots 2 and 3 keep their prefab materials.
        m_lightSaberPart[5].SetMaterial( m_lightsaberPartsDiffuse[ l_partsIndex[0] ] );
        m_lightSaberPart[4].SetMaterial( m_lightsaberPartsDiffuse[ l_partsIndex[1] ] );
        m_lightSaberPart[1].SetMaterial( m_lightsaberPartsDiffuse[ l_partsIndex[2] ] );
        m_lightSaberPart[0].SetMaterial( m_lightsaberPartsDiffuse[ l_partsIndex[3] ] );
    }

    /// <summary>
    /// Only slots 0, 1, 4 and 5 have their own selection entries. The crystal and inside slots get
    /// their prefab in GetPrefab without a selection.
    /// </summary>
    private int GetPartIndex( int p_index ) {
        switch(p_index) {
            case 0:
                return 3; // crystal
            case 1:
                return 2; // inside
            case 4:
                return 1; // middle
            case 5:
                return 0; // cap
            default:
                return 0; // invalid
        }
    }

    /// <summary>
    /// Slots 0, 1, 4 and 5 index a per-slot prefab array by selection. Slot 2 has a single prefab,
    /// and slot 3 uses the saved crystal choice, so p_index is unused for those two. Any other slot
    /// returns null.
    /// </summary>
    private GameObject GetPrefab(int p_partNum, int p_index) {
        switch(p_partNum) {
            case 0:
                return GameData.instance.m_part4Prefabs[ p_index ];
            case 1:
                return GameData.instance.m_part3Prefabs[ p_index ];
            case 2:
                return GameData.instance.m_insidePrefab;
            case 3:
                return GameData.instance.m_crystalPrefabs[ GameData.instance.GetLightsaberCrystal() ];
            case 4:
                return GameData.instance.m_part2Prefabs[ p_index ];
            case 5:
                return GameData.instance.m_part1Prefabs[ p_index ];
            default:
                return null;
        }
    }

    /// <summary>
    /// Ends the intro. It marks the minigame as played and shows the attention UI with the
    /// threshold as a fraction (a threshold of 40 gives 0.4). It also starts background music and
    /// opens Update.
    /// </summary>
    void EnableInput() {
        GameData.instance.setFirstPlayMinigame();
        bIsIntroPlaying = false;
        ThinkGearData.ShowUI( true, m_baseLevel / 100f );
        m_minigameSoundManager.StartBGM( 0.5f, 3f );
        m_enabled = true;
    }

    /// <summary>
    /// Skips the intro. It stops the intro sound and cancels the pending Invoke so EnableInput does
    /// not run a second time, then runs it immediately.
    /// </summary>
    public void cancelIntro() {
        SoundManager.instance.StopSFXSource();
        CancelInvoke( "EnableInput" );
        EnableInput();
    }

    // Update is called once per frame
    void Update() {
        // While a screen fade is active or before input opens, nothing advances, not even the
        // attention smoothing.
        if(UIController.Instance.IsScreenFaderActive || !m_enabled) {
            return;
        }

        int l_mindWaveValue = ThinkGearData.Attention;

        // Any reading below the threshold drops the smoothed level straight to 0. There is no
        // gradual fall below the threshold.
        if ( ThinkGearData.Attention < m_baseLevel ) {
            m_attentionLevel = 0f;
        } else {
            if ( m_attentionLevel < l_mindWaveValue ) {
                // Rising: step up at m_accumulationSpeed per second, never below the threshold and
                // never above the reading. Example with threshold 40, reading 70 and speed 50 at
                // 60 fps: from 0 the first step clamps to 40, then about 0.83 per frame reaches 70
                // after 0.6 s.
                m_attentionLevel = Mathf.Clamp( m_attentionLevel + Time.deltaTime * m_accumulationSpeed, m_baseLevel, l_mindWaveValue );
            } else if ( m_attentionLevel > l_mindWaveValue ) {
                // Falling: step down but stop at the reading. The upper bound is the current
                // level, so this branch can only lower it.
                m_attentionLevel = Mathf.Clamp( m_attentionLevel - Time.deltaTime * m_accumulationSpeed, l_mindWaveValue, m_attentionLevel );
            }
        }

        // Only Lift, Assemble, RotateToVertical, ShowLightsaberLightsaber and RotateLightsaber
        // have cases. Assemble and the final states change m_assemblyState from inside their own
        // methods or coroutines.
        switch ( m_assemblyState ) {
            case AssemblyState.Lift:
                // Lift progresses only while the smoothed level is at or above the threshold. One
                // frame below it resets the countdown in the else branch.
                if (m_attentionLevel >= m_baseLevel) {
                    // Skipped on the very first qualifying frame, because the flag is set later in
                    // this same frame. Forces and the random kick start one frame later.
                    if(m_bHasFirstLift) {
                        ApplyUpwardForce();
                        ApplyRandomRot();
                    }

                    // m_timer is 0 on the first qualifying frame after any reset, so each new
                    // attempt restarts stat tracking and clears leftover velocity.
                    if(m_timer == 0) {
                        LightSaberAssemblyStat.Instance.StartStatTrack();
                        ResetVelocity();
                    }
                    m_timer += Time.deltaTime;
                    // First lift only: releases the rotation freeze set in Start so the parts can
                    // tumble.
                    if(!m_bHasFirstLift) {
                        for(int i = 0; i < m_lightSaberPart.Length; i++) {
                            m_lightSaberPart[ i ].GetRigidbody().constraints = RigidbodyConstraints.None;
                        }

                        m_bHasFirstLift = true;
                    }
                    // Here m_timer counts raw seconds. With the default 25 s, the cluster switches
                    // to assembly after 25 s of unbroken attention.
                    if ( m_timer >= m_maxTimer ) {
                        ResetTimers();
                        // Lifted parts now get a fixed pull in ApplyUpwardForce instead of one
                        // scaled by attention. Colliders go off so parts moved by the stages can
                        // pass through each other.
                        SetLift(true);
                        SetColliders( false );
                        // save cluster current position as init position
                        SetInitialPositions();
                        // save crystal's initial rotation
                        m_lightSaberPart[ 3 ].SetInitRotation();
                        // The inside piece's rotation is recorded as well, because the first stage
                        // of each non-coroutine behaviour rotates parts 2 and 3 from their
                        // recorded rotations.
                        m_lightSaberPart[ 2 ].SetInitRotation();
                        ResetVelocity();
                        m_assemblyState = AssemblyState.Assemble;
                        // Read once per transition. It decides which stage methods every later
                        // Assemble frame calls, until attention loss sends the state back to Lift.
                        m_assemblyBehavior = LightSaberAssemblyStat.Instance.DoneTrack();
                        // GradualShifts rotates the outer parts from recorded rotations in stage
                        // 0, so those are captured now. Confident re-records the crystal's pose.
                        if ( m_assemblyBehavior == AssemblyBehavior.GradualShifts ) {
                            m_lightSaberPart[ 0 ].SetInitRotation();
                            m_lightSaberPart[ 1 ].SetInitRotation();
                            m_lightSaberPart[ 4 ].SetInitRotation();
                            m_lightSaberPart[ 5 ].SetInitRotation();
                        } else if ( m_assemblyBehavior == AssemblyBehavior.Confident ) {
                            m_lightSaberPart[ 3 ].SetInitPosition();
                            m_lightSaberPart[ 3 ].SetInitRotation();
                        }
                    }
                    // Pushes parts horizontally toward their target-1 points on every qualifying
                    // Lift frame, including the frame that switches to Assemble.
                    MoveHorizontalPositionToTarget( 1 );
                } else {
                    // Attention dropped. The countdown restarts, the current positions become the
                    // new starts and stat tracking ends, while the rotation freeze stays released.
                    ResetTimers();
                    m_currentAssemblyTime = 0;
                    SetInitialPositions();
                    LightSaberAssemblyStat.Instance.EndStatTrack();
                }
                // Records this frame's level after the lift forces are applied, so the next
                // frame's ApplyRandomRot sees it as the previous level.
                m_prevForceStrength = m_attentionLevel;
                break;
            case AssemblyState.Assemble:
                // Runs every Assemble frame regardless of attention. Parts made kinematic by the
                // stages ignore AddForce, so only parts not yet placed keep being pulled.
                ApplyUpwardForce();
                if ( m_attentionLevel >= m_baseLevel ) {
                    if ( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Succeeding ) {
                        m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Succeeding, 5.0f );
                    }
                    // Only accumulated here and cleared on resets.
                    m_currentAssemblyTime += Time.deltaTime;
                    // Each case calls RunTimer, then the move methods, then an End method. The End
                    // method advances m_partsCounter when its timer equals 1, which the clamp in
                    // RunTimer guarantees, so the next frame runs the next case.
                    switch ( m_partsCounter ) {
                        case 0: // crystal and inside handler.
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[0] );
                                    ConfidentAssembleCrystal();
                                    ConfidentInsideRotate();
                                    ConfidentAssembleInside();
                                    ConfidentCrystalInsideEnd();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    // Two clocks run here: m_timer over 3 s for crystal and
                                    // inside, and m_timer2 over 2 s for the outer parts. m_timer2
                                    // hits 1 first and stays clamped. ConfidentCrystalInsideEnd
                                    // clears only m_timer, so stage 1 finds m_timer2 already at 1
                                    // and ends on its first frame.
                                    RunTimer( m_gradualShiftsAssembleTimes[0] );
                                    ConfidentAssembleCrystal();
                                    ConfidentInsideRotate();
                                    ConfidentAssembleInside();
                                    ConfidentCrystalInsideEnd();
                                    RunTimer( m_gradualShiftsAssembleTimes[1], 1 );
                                    GradualShiftsHandleSwitchTopCapToTargetPos1();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[0] );
                                    GradualAssembleCrystal();
                                    GradualAssembleCrystalEnd();
                                    // Shakes fire about every 0.05 s instead of every frame. All
                                    // six parts jitter while the crystal travels.
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 2, 3, 4, 5 } );
                                    }
                                    break;
                                case AssemblyBehavior.AlternateConfident:
                                    // The coroutine starts once because m_bIsAssembling stays true
                                    // until cancelAlternateAnimations clears it. The coroutines do
                                    // not touch m_partsCounter, so Update stays in case 0 while
                                    // one runs.
                                    if ( !m_bIsAssembling ) {
                                        StartCoroutine( AlternateConfidentAnimation() );
                                    }
                                    break;
                                case AssemblyBehavior.AlternateGradual:
                                    if ( !m_bIsAssembling ) {
                                        StartCoroutine( AlternateGradualAnimation() );
                                    }
                                    break;
                                case AssemblyBehavior.AlternateGradualShifts:
                                    if ( !m_bIsAssembling ) {
                                        StartCoroutine( AlternateGradualShiftsAnimation() );
                                    }
                                    break;
                            }
                            break;
                        case 1: // cap to target 1
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[1] );
                                    ConfidentSwitchTopToTargetPos1();
                                    ConfidentSwitchTopEnd();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    RunTimer( m_gradualShiftsAssembleTimes[1], 1 );
                                    GradualShiftsHandleSwitchTopCapToTargetPos1();
                                    GradualShiftsHandleSwitchTopCapEnd();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[1] );
                                    GradualAssembleInside();
                                    GradualAssembleInsideEnd();
                                    if ( RunShakeTimer() ) {
                                        // The crystal is already placed, so it switches to the
                                        // static shake, which wobbles it around its recorded spot
                                        // instead of letting it drift.
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 2, 4, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 3 } );
                                    }
                                    break;
                            }
                            break;
                        case 2: // target2 circular move
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[2] );
                                    ConfidentSwitchTopCircularMove();
                                    ConfidentSwitchTopCircularMoveEnd();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    // GradualShifts stage 2, 5 s by default. The holder sways
                                    // while the outer parts, now under this object, close on their
                                    // target-1 points and take the inside piece's rotation.
                                    RunTimer( m_gradualShiftsAssembleTimes[2] );
                                    GradualShiftsLightsaberPositionRotate();
                                    GradualShiftsHandleSwitchTopCapFollowTarget1();
                                    GradualShiftsHandleSwitchTopCapFollowTarget1End();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[2] );
                                    GradualTopToTarget1();
                                    GradualTopToTarget1End();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 2, 3 } );
                                    }
                                    break;
                            }
                            break;
                        case 3: // top to mid pos
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[3] );
                                    ConfidentAssembleSwitchTop();
                                    ConfidentAssembleSwitchTopEnd();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    RunTimer( m_gradualShiftsAssembleTimes[3] );
                                    // Stage 3: m_timer (1.5 s) moves the outer parts to their
                                    // waypoints while m_timer2 (2.5 s) spins and bobs them. The
                                    // End method clears only m_timer, so m_timer2 enters stage 4
                                    // at about 0.6.
                                    GradualShiftsHandleSwitchTopCapToMidPos1();
                                    GradualShiftsHandleSwitchTopCapToMidPos1End();
                                    RunTimer( m_gradualShiftsAssembleTimes[5], 1 );
                                    GradualShiftsLightsaberPositionRotate2();
                                    GradualShiftsHandleSwitchTopCapFloat();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[3] );
                                    GradualSwitchToTarget1();
                                    GradualSwitchToTarget1End();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 2, 3 } );
                                    }
                                    break;
                            }
                            break;
                        case 4: // cap to mid point 1
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[4] );
                                    ConfidentHandleCapMoveToMidPoint1();
                                    ConfidentHandleCapMoveToMidPoint1End();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    // Stage 4 ends only when both clocks are at 1. m_timer takes 1
                                    // s, and the remaining 0.4 of m_timer2 takes 0.4 × 2.5 = 1 s,
                                    // so with defaults both finish together.
                                    RunTimer( m_gradualShiftsAssembleTimes[4] );
                                    GradualShiftsHandleSwitchTopCapToMidPos2();
                                    RunTimer( m_gradualShiftsAssembleTimes[5], 1 );
                                    GradualShiftsLightsaberPositionRotate2();
                                    GradualShiftsHandleSwitchTopCapFloat();
                                    GradualShiftsHandleSwitchTopCapToMidPos2End();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[4] );
                                    GradualSwitchTopToMidPos();
                                    GradualSwitchTopToMidPosEnd();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 2, 3 } );
                                    }
                                    break;

                            }
                            break;
                        case 5: // cap to mid point 2
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[5] );
                                    ConfidentHandleCapMoveToMidPoint2();
                                    ConfidentHandleCapMoveToMidPoint2End();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    // Stage 5 is the last GradualShifts stage: its End method
                                    // switches to RotateToVertical instead of advancing the
                                    // counter.
                                    RunTimer( m_gradualShiftsAssembleTimes[6] );
                                    GradualShiftsAssembleHandleSwitchTopCap();
                                    GradualShiftsAssembleHandleSwitchTopCapEnd();
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[5] );
                                    GradualRotateSwitchTop();
                                    GradualRotateSwitchTopEnd();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 2, 3 } );
                                    }
                                    break;
                            }
                            break;
                        case 6: // assemble cap at 3rd position
                            switch ( m_assemblyBehavior ) {
                                case AssemblyBehavior.Confident:
                                    RunTimer( m_confidentAssembleTimes[6] );
                                    ConfidentAssembleHandleCap();
                                    ConfidentAssembleHandleCapEnd();
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    RunTimer( m_gradualShiftsAssembleTimes[6] );
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[6] );
                                    GradualAssembleSwitchTop();
                                    GradualAssembleSwitchTopEnd();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 2, 3 } );
                                    }
                                    break;
                            }
                            break;
                        case 7: // switch to target 1
                            switch(m_assemblyBehavior) {
                                case AssemblyBehavior.Confident:
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[7] );
                                    GradualHandleCapToTarget1();
                                    GradualHandleCapToTarget1End();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 1, 2, 3, 4 } );
                                    }
                                    break;
                            }
                            break;
                        case 8: // cap to ideal pos
                            switch(m_assemblyBehavior) {
                                case AssemblyBehavior.Confident:
                                    break;
                                case AssemblyBehavior.GradualShifts:
                                    break;
                                case AssemblyBehavior.Gradual:
                                    RunTimer( m_gradualAssembleTimes[8] );
                                    GradualAssembleHandleCap();
                                    GradualAssembleHandleCapEnd();
                                    if ( RunShakeTimer() ) {
                                        GradualShakeLightsaberPart( new int[] { 0, 5 } );
                                        GradualStaticShakeLightsaberPart( new int[] { 1, 2, 3, 4 } );
                                    }
                                    break;
                            }
                            break;
                    }
                } else {
                    // Attention lost mid-assembly. Any alternate coroutine is stopped and parts
                    // return to physics, then Lift conditions are restored: counter 0, colliders
                    // on, attention-scaled lift and the holder rotation cleared. Part positions
                    // are not restored, so the next attempt starts from wherever the parts are.
                    cancelAlternateAnimations();
                    if ( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Base ) {
                        m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Base, 5.0f );
                    }
                    LightSaberAssemblyStat.Instance.EndStatTrack();
                    ResetTimers();
                    m_partsCounter = 0;
                    m_currentAssemblyTime = 0;
                    SetColliders(true);
                    SetLift(false);
                    SetKinematic(false);
                    // ResetHolderRotation detaches the parts before zeroing the holder, so their
                    // world poses stay where they are.
                    ResetHolderRotation();
                    m_assemblyState = AssemblyState.Lift;
                }
                break;
            case AssemblyState.RotateToVertical:
                if(m_crystal) {
                    // Called every frame of this state. It hides the crystal halo switched on in
                    // Start.
                    m_crystal.ToggleHalo( false );
                }

                // Advances over m_rotateToVerticalTime and clamps to exactly 1 for the end test
                // below.
                m_timer = Mathf.Clamp( m_timer + ( Time.deltaTime / m_rotateToVerticalTime ), 0, 1 );
                float l_easing = GGEaseFunctions.CubicEaseIn( m_timer );
                // Lerps from the current position with a growing factor, so the holder closes in
                // faster than the curve alone suggests and lands on the target when the easing
                // reaches 1.
                m_tPositionsHolder.position = Vector3.Lerp( m_tPositionsHolder.position, m_centerPos + Vector3.up * 1.5f, l_easing );
                // The scale factor doubles the timer, so the 0.8 target is reached at half time.
                // At timer 0.25 the holder is at 0.9 × its start scale.
                m_tPositionsHolder.localScale = Vector3.Lerp( m_initScale, m_initScale * m_lightsaberTargetScale, Mathf.Clamp( m_timer * 2f, 0, 1 ) );
                // Euler values are interpolated per axis. Y runs up to 360 × 30 = 10800 degrees,
                // about thirty turns, while Z goes to −90.
                m_tPositionsHolder.eulerAngles = Vector3.Lerp( m_initEuler, new Vector3( 0f, 360f * 30f, -90f ), GGEaseFunctions.ExponentialEaseInOut( m_timer ) );
                if ( m_timer == 1 ) {
                    m_timer = 0;
                    m_assemblyState = AssemblyState.ShowLightsaberLightsaber;
                }
                break;
            case AssemblyState.ShowLightsaberLightsaber:
                // lightsaber turn on sound happens here
                if ( !SoundManager.instance.IsSFXSourceBusy() ) {
                    // Starts the clip whenever the effects source is idle, so the clip can start
                    // again if it ends before this state does.
                    SoundManager.instance.PlayGameplayClipAtIndex( 1, 0, 1, 1, false, -1, true );
                }
                // With the default 0.15 s this state lasts about nine frames at 60 fps.
                m_timer = Mathf.Clamp( m_timer + ( Time.deltaTime / m_showLightsaberTime ), 0, 1 );
                // Called every frame of the state, not once.
                m_particlesLightsaber.Ignition( true );

                if ( m_timer == 1 ) {
                    // The holder's angles after the turn are saved before the spin state begins.
                    m_initEuler = m_tPositionsHolder.eulerAngles;
                    m_assemblyState = AssemblyState.RotateLightsaber;
                    Debug.Log( m_assemblyState );
                    ResetTimers();
                }
                break;
            case AssemblyState.RotateLightsaber:
                if ( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Completed ) {
                    m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Completed, 5.0f );
                }
                // Counts up over m_outTimer. The spin below keeps going after the timer reaches 1.
                m_timer = Mathf.Clamp( m_timer + Time.deltaTime / m_outTimer, 0f, 1f );
                m_tPositionsHolder.eulerAngles += new Vector3( 0f, m_rotateSpeed * Time.deltaTime, 0f );
                // The timer stays at 1, so m_bHasWon is what limits the win sequence to one run.
                if ( m_timer == 1 && !m_bHasWon ) {
                    m_minigameSoundManager.PlayGameplayClipAtIndex( 2, 8, 0.1f, 1f, false, -1, true );
                    // lightsaber blade sound happens here
                    GameData.instance.WonMinigame( Minigames.LightsaberAssembly );
                    // The screen fades to black and mindwave input is held off. EndOfGame runs 20
                    // s later through Invoke.
                    UIController.Instance.FadeScreenToColor( Color.black, 2f, 18f );
                    UIController.Instance.PreventMindwaveInput( 18, 8 );
                    Invoke("EndOfGame", 20);
                    m_bHasWon = true;
                }

                break;
        }
    }

    /// <summary>
    /// Clears the fade, sets the next minigame and hands over to the main screen controller.
    /// </summary>
    void EndOfGame() {
        UIController.Instance.FadeScreenToColor( Color.clear, 2f, 4f );
        UIController.Instance.FadeTextInOut( 4f, 0, string.Empty );
        GameData.instance.currentMinigame = Minigames.DroidArmy;
        MainScreenController.Instance.EndOfGame( Minigames.LightsaberAssembly, Minigames.DroidArmy, true, true );
    }

    /// <summary>
    /// Switches every part between attention-scaled lift and the fixed-strength lift in
    /// ApplyUpwardForce.
    /// </summary>
    void SetLift(bool p_bool) {
        for(int i = 0; i < m_length; i++) {
            m_lightSaberPart[ i ].SetIsLifted( p_bool );
        }
    }

    /// <summary>
    /// Keeps x and z of a local position and sets y to −4.
    /// </summary>
    Vector3 GetPosition(Vector3 p_pos) {
        p_pos.y = -4;
        return p_pos;
    }

    /// <summary>
    /// Adds a random relative torque of 0 to 500 per axis, only on the frame the level becomes
    /// nonzero after being 0. That gives the parts a kick each time lifting restarts.
    /// </summary>
    void ApplyRandomRot() {
        if ( m_prevForceStrength == 0 && m_attentionLevel != 0) {
            for ( int i = 0; i < m_length; i++ ) {
                m_lightSaberPart[ i ].GetRigidbody().AddRelativeTorque( new Vector3( Random.value, Random.value, Random.value ) * 500 );
            }
        }
    }

    /// <summary>
    /// Pulls each part along y toward m_height with an acceleration that grows with the square of
    /// the gap, then caps upward speed.
    /// </summary>
    void ApplyUpwardForce() {
        for ( int i = 0; i < m_length; i++ ) {
            Vector3 pos = m_lightSaberPart[ i ].GetPosition();
            Vector3 target = new Vector3( pos.x, m_height, pos.z );
            Vector3 dir = target - pos;
            if ( !m_lightSaberPart[ i ].IsLifted() ) {
                // Example: with level 60 and a part 1 unit below m_height at 60 fps, the
                // acceleration is 60 × 1 × 1 × 1/60 = 1 unit/s². At 2 units below it is 4
                // units/s².
                m_lightSaberPart[ i ].GetRigidbody().AddForce(dir * m_attentionLevel * dir.magnitude * Time.deltaTime, ForceMode.Acceleration);
            } else {
                // Lifted parts use 100 in place of the attention level, so they keep rising even
                // at a low reading.
                m_lightSaberPart[ i ].GetRigidbody().AddForce( dir * 100 * dir.magnitude * Time.deltaTime, ForceMode.Acceleration );
            }
            Vector3 v = m_lightSaberPart[ i ].GetRigidbody().velocity;
            // Only upward speed is capped. Falling speed is left unlimited.
            v.y = Mathf.Clamp( v.y, float.NegativeInfinity, m_terminalVelocity );
            m_lightSaberPart[ i ].GetRigidbody().velocity = v;
        }
    }

    /// <summary>
    /// Pushes each part on x and z toward target 1 (argument 1) or target 2 (any other value), with
    /// a force proportional to the horizontal gap.
    /// </summary>
    void MoveHorizontalPositionToTarget(int p_targetPos) {
        Vector3 l_targetPos;
        for ( int i = 0; i < m_length; i++ ) {
            l_targetPos = p_targetPos == 1 ? m_lightSaberPart[i].GetTarget1Position() : m_lightSaberPart[i].GetTarget2Position();
            l_targetPos.y = m_lightSaberPart[ i ].GetPosition().y;
            Vector3 dir = l_targetPos - m_lightSaberPart[i].GetPosition();
            dir.y = 0;
            m_lightSaberPart[ i ].GetRigidbody().AddForce( dir );
            // Caps the whole velocity at twice the terminal velocity, 0.6 by default, vertical
            // component included.
            m_lightSaberPart[ i ].GetRigidbody().velocity = Vector3.ClampMagnitude(m_lightSaberPart[i].GetRigidbody().velocity, m_terminalVelocity * 2f);
        }
    }

    /// <summary>
    /// Kinematic parts ignore AddForce, so stages set this once they take over a part's movement.
    /// </summary>
    void SetKinematic( bool p_isKinematic ) {
        for ( int i = 0; i < m_length; i++ ) {
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = p_isKinematic;
        }
    }

    /// <summary>
    /// SetParent keeps world position and rotation by default. Detaching before zeroing the holder
    /// and reattaching afterwards therefore leaves each part where it was.
    /// </summary>
    void ResetHolderRotation() {
        for(int i = 0; i < m_length; i++) {
            m_lightSaberPart[ i ].GetTransform().SetParent( null );
        }
        m_tPositionsHolder.eulerAngles = Vector3.zero;
        for ( int i = 0; i < m_length; i++ ) {
            m_lightSaberPart[ i ].GetTransform().SetParent( m_tPositionsHolder );
        }
    }

    /// <summary>
    /// Records each part's current world position as the start for the next from-start lerp.
    /// </summary>
    void SetInitialPositions() {
        for(int i = 0; i < m_length; i++) {
            m_lightSaberPart[ i ].SetInitPosition();
        }
    }

    void SetColliders(bool p_isEnabled) {
        for ( int i = 0; i < m_length; i++ ) {
            m_lightSaberPart[ i ].SetCollider( p_isEnabled );
        }
    }

    void ResetVelocity() {
        for ( int i = 0; i < m_length; i++ ) {
            m_lightSaberPart[ i ].GetRigidbody().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Index 0 clears both timers, 1 clears only m_timer, 2 only m_timer2, and any other value
    /// clears nothing. Index 1 means m_timer here but m_timer2 in RunTimer, which lets End methods
    /// clear the main clock while m_timer2 keeps running.
    /// </summary>
    void ResetTimers(int p_timerIndex=0) {
        if (p_timerIndex == 0) {
            m_timer = 0.0f;
            m_timer2 = 0.0f;
        } else if (p_timerIndex == 1) {
            m_timer = 0.0f;
        } else if (p_timerIndex == 2) {
            m_timer2 = 0.0f;
        }
    }

    /// <summary>
    /// p_speed is a duration in seconds: the chosen timer rises by deltaTime / p_speed and clamps
    /// at 1. A 2 s stage at 60 fps takes 120 frames. A duration of 0 gives infinity, which clamps
    /// to 1 at once. Index 1 drives m_timer2, and any other index drives m_timer.
    /// </summary>
    void RunTimer(float p_speed, int p_timerIndex=0) {
        switch(p_timerIndex) {
            case 0:
                m_timer = Mathf.Clamp( m_timer + ( Time.deltaTime / p_speed ), 0, 1 );
                break;
            case 1:
                m_timer2 = Mathf.Clamp( m_timer2 + ( Time.deltaTime / p_speed ), 0, 1 );
                break;
            default:
                m_timer = Mathf.Clamp( m_timer + ( Time.deltaTime / p_speed ), 0, 1 );
                break;
        }
    }

    /// <summary>
    /// Returns true and restarts when the accumulated time reaches the 0.05 cap. The clamp makes
    /// that value exact, so at 60 fps it fires every third or fourth frame.
    /// </summary>
    bool RunShakeTimer() {
        m_shakeTimer = Mathf.Clamp( m_shakeTimer + Time.deltaTime, 0f, 0.05f );
        if ( m_shakeTimer == 0.05f ) {
            m_shakeTimer = 0.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rotation lerps from the recorded rotation. Position lerps from where the crystal is now, so
    /// each frame covers part of the remaining gap and the crystal arrives when the easing reaches
    /// 1.
    /// </summary>
    void ConfidentAssembleCrystal() {
        float l_easing = GGEaseFunctions.ExponentialEaseOut( m_timer );
        m_lightSaberPart[ 3 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 3 ].GetInitRot(), m_rightQuaternion, l_easing );
        m_lightSaberPart[ 3 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 3 ].GetTarget2Position(), l_easing );
    }

    /// <summary>
    /// Order matters. This writes part 2's rotation and records its euler angles, and
    /// ConfidentAssembleInside uses them as its start in the same frame and overwrites this
    /// rotation.
    /// </summary>
    void ConfidentInsideRotate() {
        m_lightSaberPart[ 2 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 2 ].GetInitRot(), m_rightQuaternion, GGEaseFunctions.CubicEaseOut( m_timer ) );
        m_lightSaberPart[ 2 ].SetInitEuler();
    }

    void ConfidentAssembleInside() {
        // Euler angles are interpolated per axis toward (0, 360, 90), so the result depends on the
        // numeric angles read back from the transform.
        m_lightSaberPart[ 2 ].GetTransform().eulerAngles = Vector3.Lerp( m_lightSaberPart[ 2 ].GetInitEuler(), new Vector3( 0, 360f, 90 ), GGEaseFunctions.CubicEaseInOut( m_timer ) );
        m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetPosition(), m_lightSaberPart[ 2 ].GetTarget2Position(), GGEaseFunctions.ExponentialEaseIn( m_timer ) );
    }

    /// <summary>
    /// ResetTimers(1) leaves m_timer2 running, which the GradualShifts path relies on. Crystal and
    /// inside piece become kinematic so the upward force stops moving them.
    /// </summary>
    void ConfidentCrystalInsideEnd() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers(1);
            m_lightSaberPart[ 2 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 3 ].GetRigidbody().isKinematic = true;
        }
    }

    /// <summary>
    /// Unlike the Confident version, the position lerps from the recorded start, so the path
    /// follows the easing curve exactly.
    /// </summary>
    void GradualAssembleCrystal() {
        float l_easing = GGEaseFunctions.ExponentialEaseInOut( m_timer );
        m_lightSaberPart[ 3 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 3 ].GetInitPosition(), m_lightSaberPart[ 3 ].GetTarget2Position(), l_easing );
        m_lightSaberPart[ 3 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 3 ].GetInitRot(), m_rightQuaternion, l_easing );
    }

    /// <summary>
    /// Adds an independent random vertical nudge of up to ±0.05 to each listed part per tick.
    /// Nudges accumulate, so parts drift as well as jitter.
    /// </summary>
    void GradualShakeLightsaberPart( int[] p_indexArr ) {
        for ( int i = 0; i < p_indexArr.Length; i++ ) {
            m_lightSaberPart[ p_indexArr[ i ] ].GetTransform().position += new Vector3( 0, Random.Range( -0.05f, 0.05f ), 0 );
        }
    }

    /// <summary>
    /// One shared random offset of up to ±0.03 around each part's recorded position. Listed parts
    /// move together and cannot drift away.
    /// </summary>
    void GradualStaticShakeLightsaberPart( int[] p_indexArr ) {
        float l_shakeVal = Random.Range( -0.03f, 0.03f );
        for ( int i = 0; i < p_indexArr.Length; i++ ) {
            m_lightSaberPart[ p_indexArr[ i ] ].GetTransform().position = m_lightSaberPart[ p_indexArr[i] ].GetInitPosition() + new Vector3( 0, l_shakeVal, 0 );
        }
    }

    /// <summary>
    /// Freezes the crystal and records its landing spot, and records the inside piece's pose for
    /// stage 1's from-start lerp.
    /// </summary>
    void GradualAssembleCrystalEnd() {
        if ( m_timer == 1 ) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 3 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 3 ].SetInitPosition();
            m_lightSaberPart[ 2 ].SetInitPosition();
            m_lightSaberPart[ 2 ].SetInitRotation();
        }
    }

    /// <summary>
    /// Parts 1 and 4 chase their target-1 points from their current spots on one cubic curve.
    /// </summary>
    void ConfidentSwitchTopToTargetPos1() {
        float l_easing = GGEaseFunctions.CubicEaseInOut( m_timer );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), l_easing);
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[4].GetTarget1Position(), l_easing);
    }

    /// <summary>
    /// Measures the orbit radii once parts 1 and 4 sit at target 1. It also records rotations for
    /// the circular move and the cap stages.
    /// </summary>
    void ConfidentSwitchTopEnd() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 0 ].SetInitRotation();
            m_lightSaberPart[ 5 ].SetInitRotation();
            m_lightSaberPart[ 1 ].SetInitRotation();
            m_lightSaberPart[ 4 ].SetInitRotation();
            m_radius1 = Vector3.Distance( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 1 ].GetPosition() );
            m_radius2 = Vector3.Distance( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 4 ].GetPosition() );
        }
    }

    /// <summary>
    /// Driven by m_timer2. Parts 1 and 4 move on a quadratic curve and parts 0 and 5 on a cubic
    /// one. For rotation, parts 1, 4 and 0 use the quadratic curve and part 5 the cubic one.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapToTargetPos1() {
        float l_easing = GGEaseFunctions.QuadraticEaseInOut( m_timer2 );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), l_easing );
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), l_easing );
        l_easing = GGEaseFunctions.CubicEaseInOut( m_timer2 );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetPosition(), m_lightSaberPart[ 0 ].GetTarget1Position(), l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetPosition(), m_lightSaberPart[ 5 ].GetTarget1Position(), l_easing );
        // rotate
        l_easing = GGEaseFunctions.QuadraticEaseInOut( m_timer2 );
        m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetInitRot(), m_rightQuaternion, l_easing );
        m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetInitRot(), m_rightQuaternion, l_easing );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_rightQuaternion, l_easing );
        l_easing = GGEaseFunctions.CubicEaseInOut( m_timer2 );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_rightQuaternion, l_easing );
    }

    /// <summary>
    /// Moves the outer parts under this object so the holder sway in stage 2 does not carry them,
    /// and freezes their physics.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapEnd() {
        if ( m_timer2 == 1 ) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 0 ].GetTransform().SetParent( m_t );
            m_lightSaberPart[ 1 ].GetTransform().SetParent( m_t );
            m_lightSaberPart[ 4 ].GetTransform().SetParent( m_t );
            m_lightSaberPart[ 5 ].GetTransform().SetParent( m_t );
            m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;
        }
    }

    /// <summary>
    /// Moves the inside piece from its recorded start to target 2 and turns it from its recorded
    /// rotation, both on the same curve.
    /// </summary>
    void GradualAssembleInside() {
        float l_easing = GGEaseFunctions.ExponentialEaseInOut( m_timer );
        m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetInitPosition(), m_lightSaberPart[ 2 ].GetTarget2Position(), l_easing );
        m_lightSaberPart[ 2 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 2 ].GetInitRot(), m_rightQuaternion, l_easing );
    }

    /// <summary>
    /// Freezes the inside piece and records part 4's pose before stage 2 moves it.
    /// </summary>
    void GradualAssembleInsideEnd() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 2 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 2 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitRotation();
        }
    }

    /// <summary>
    /// Parts 1 and 4 orbit the crystal in the horizontal plane on opposite sides. The angle is
    /// easing × 4π, two full turns. At easing 0.25 the angle is π, so part 1 sits m_radius1 toward
    /// −x of the crystal and part 4 sits m_radius2 toward +x.
    /// </summary>
    void ConfidentSwitchTopCircularMove() {
        // use this for sliding motion inside crystal inside circular track.
        float l_easing = GGEaseFunctions.ExponentialEaseIn( m_timer );

        // Rotations chase the common end orientation from the current rotation on an exponential
        // ease-in, so most of the turn happens late in the stage.
        m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetRotation(), m_rightQuaternion,
            l_easing );
        m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetRotation(), m_rightQuaternion,
            l_easing );

        l_easing = GGEaseFunctions.CubicEaseInOut( m_timer ) * 4f * Mathf.PI;

        float cos = Mathf.Cos( l_easing );
        float sin = Mathf.Sin( l_easing );

        m_lightSaberPart[ 1 ].GetTransform().position = m_lightSaberPart[ 3 ].GetPosition() + new Vector3( cos, 0, sin ) * m_radius1;
        m_lightSaberPart[ 4 ].GetTransform().position = m_lightSaberPart[ 3 ].GetPosition() + new Vector3( -cos, 0, -sin ) * m_radius2;
    }

    /// <summary>
    /// When the orbit completes, this freezes parts 1 and 4, captures their head offsets, detaches
    /// the caps from the holder and sets the cap waypoints.
    /// </summary>
    void ConfidentSwitchTopCircularMoveEnd() {
        if(m_timer == 1) {
            m_partsCounter++;
            ResetTimers();

            ConfidentSwitchTopCircularMoveEnd();

            // Parts 0 and 5 leave the holder so the three holder turns in stage 4 leave them in
            // place.
            m_lightSaberPart[ 0 ].GetTransform().SetParent( m_t );
            m_lightSaberPart[ 5 ].GetTransform().SetParent( m_t );

            // m_pos1 and m_pos2 are halfway, in x and z, between each cap and its target-2 point.
            // m_pos3 and m_pos4 keep the caps' current x and z. All four take the matching
            // target-2 height.
            m_pos1 = ( m_lightSaberPart[0].GetPosition() + m_lightSaberPart[0].GetTarget2Position() ) * 0.5f;
            m_pos2 = ( m_lightSaberPart[5].GetPosition() + m_lightSaberPart[5].GetTarget2Position() ) * 0.5f;
            m_pos3 = m_lightSaberPart[ 0 ].GetPosition();
            m_pos4 = m_lightSaberPart[ 5 ].GetPosition();
            m_pos1.y = m_lightSaberPart[ 0 ].GetTarget2Position().y;
            m_pos2.y = m_lightSaberPart[ 5 ].GetTarget2Position().y;
            m_pos3.y = m_lightSaberPart[ 0 ].GetTarget2Position().y;
            m_pos4.y = m_lightSaberPart[ 5 ].GetTarget2Position().y;

            m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
            // Head offsets are captured now and later subtracted from part 2's position. Parts 1
            // and 4 then end with their Head points on part 2's centre, provided their rotation
            // has not changed since.
            m_lightSaberPart[1].SetCenterToHeadDir();
            m_lightSaberPart[4].SetCenterToHeadDir();
        }
    }

    /// <summary>
    /// The clock is scaled, so the arguments reach 1 when m_timer is about 0.83 for the caps and
    /// about 0.67 for parts 1 and 4. Those parts therefore get there before the stage ends.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapFollowTarget1() {
        float l_capEasing = GGEaseFunctions.CubicEaseIn( m_timer * 1.2f );
        float l_switchTopEasing = GGEaseFunctions.CubicEaseIn( m_timer * 1.5f );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), l_switchTopEasing );
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), l_switchTopEasing );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetPosition(), m_lightSaberPart[ 0 ].GetTarget1Position(), l_capEasing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetPosition(), m_lightSaberPart[ 5 ].GetTarget1Position(), l_capEasing );
        m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetRotation(), m_lightSaberPart[ 2 ].GetRotation(), l_switchTopEasing );
        m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetRotation(), m_lightSaberPart[ 2 ].GetRotation(), l_switchTopEasing );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[0].GetRotation(), m_lightSaberPart[2].GetRotation(), l_capEasing );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[5].GetRotation(), m_lightSaberPart[2].GetRotation(), l_capEasing );
    }

    /// <summary>
    /// Holder yaw swings ±60° and roll ±30°, each over one full sine period, and both return to 0
    /// when their easing reaches 1. Yaw easing 0.25 gives 60°.
    /// </summary>
    void GradualShiftsLightsaberPositionRotate() {
        // crossed f(a,b) = 30sin(2pi b) + 60sin(2 pi a)
        float l_yawEasing = GGEaseFunctions.SinusoidalEaseInOut( m_timer );
        float l_rollEasing = GGEaseFunctions.CubicEaseInOut( m_timer );
        float pi2 = Mathf.PI * 2f;
        m_tPositionsHolder.eulerAngles = new Vector3( 0f, 60f * Mathf.Sin( l_yawEasing * pi2 ), 30f * Mathf.Sin( l_rollEasing * pi2 ) );
    }

    /// <summary>
    /// Returns the outer parts to the holder and records their spots. m_pos1 and m_pos2 are 10% of
    /// the way from parts 1 and 4 toward the inside piece. m_pos3 and m_pos4 are halfway from each
    /// cap to its neighbour.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapFollowTarget1End() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 0 ].GetTransform().SetParent( m_tPositionsHolder );
            m_lightSaberPart[ 1 ].GetTransform().SetParent( m_tPositionsHolder );
            m_lightSaberPart[ 4 ].GetTransform().SetParent( m_tPositionsHolder );
            m_lightSaberPart[ 5 ].GetTransform().SetParent( m_tPositionsHolder );

            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 1 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();

            m_pos1 = Vector3.Lerp( m_lightSaberPart[ 1 ].GetTransform().position, m_lightSaberPart[ 2 ].GetTransform().position, 0.1f );
            m_pos2 = Vector3.Lerp( m_lightSaberPart[ 4 ].GetTransform().position, m_lightSaberPart[ 2 ].GetTransform().position, 0.1f );

            m_pos3 = Vector3.Lerp( m_lightSaberPart[ 0 ].GetTransform().position, m_lightSaberPart[ 1 ].GetTransform().position, 0.5f );
            m_pos4 = Vector3.Lerp( m_lightSaberPart[ 5 ].GetTransform().position, m_lightSaberPart[ 4 ].GetTransform().position, 0.5f );
        }
    }

    /// <summary>
    /// Part 4 moves from its recorded start to target 1. The other parts are only shaken this
    /// stage.
    /// </summary>
    void GradualTopToTarget1() {
        float l_easing = GGEaseFunctions.CubicEaseInOut( m_timer );
        m_lightSaberPart[4].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetInitPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), l_easing );
    }

    /// <summary>
    /// Freezes parts 4 and 1 and records both poses, which the stage 3 and stage 4 lerps start
    /// from.
    /// </summary>
    void GradualTopToTarget1End() {
        if(m_timer == 1) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitRotation();
            m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 1 ].SetInitPosition();
            m_lightSaberPart[ 1 ].SetInitRotation();
        }
    }

    /// <summary>
    /// The target is part 2's centre minus the recorded head offset, so the head arrives on part
    /// 2's centre. The position chases from the current spot with an exponential ease-in.
    /// </summary>
    void ConfidentAssembleSwitchTop() {
        float l_easing = GGEaseFunctions.ExponentialEaseIn( m_timer );
        m_lightSaberPart[1].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), l_easing );
        m_lightSaberPart[4].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), l_easing );
    }

    /// <summary>
    /// Freezes the caps and records their spots as starts for the stage 4 chase.
    /// </summary>
    void ConfidentAssembleSwitchTopEnd() {
        if(m_timer == 1) {
            m_partsCounter++;
            ResetTimers();
            m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
        }
    }

    /// <summary>
    /// Offsets follow sin(π·m_timer2): 0 at both ends and largest at 0.5. They are added after the
    /// stage's move method set the positions in the same frame, so they do not pile up across
    /// frames while that move runs.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapFloat() {
        // float value here is equal to the % of timer2.
        float l_ratio = Mathf.Sin(m_timer2 * Mathf.PI);
        Vector3 l_position = m_lightSaberPart[ 1 ].GetTransform().position;
        l_position.y += l_ratio * 0.1f;
        m_lightSaberPart[ 1 ].GetTransform().position = l_position;
        l_position = m_lightSaberPart[ 4 ].GetTransform().position;
        l_position.y -= l_ratio * 0.02f;
        m_lightSaberPart[ 4 ].GetTransform().position = l_position;

        l_position = m_lightSaberPart[ 0 ].GetTransform().position;
        l_position.y -= l_ratio * 0.5f;
        m_lightSaberPart[ 0 ].GetTransform().position = l_position;
        l_position = m_lightSaberPart[ 5 ].GetTransform().position;
        l_position.y += l_ratio * 0.25f;
        m_lightSaberPart[ 5 ].GetTransform().position = l_position;
    }

    /// <summary>
    /// The spin per frame is m_timer2 × deltaTime × rate, so parts speed up as the clock rises.
    /// Each part turns about its own up axis at its own rate and sign.
    /// </summary>
    void GradualShiftsLightsaberPositionRotate2() {
        float l_rotateRatio = m_timer2 * Time.deltaTime;
        m_lightSaberPart[ 1 ].GetTransform().RotateAround( m_lightSaberPart[ 1 ].GetTransform().up, l_rotateRatio * 8f);
        m_lightSaberPart[ 4 ].GetTransform().RotateAround( m_lightSaberPart[ 4 ].GetTransform().up, l_rotateRatio * -6f );
        m_lightSaberPart[ 0 ].GetTransform().RotateAround( m_lightSaberPart[ 0 ].GetTransform().up, l_rotateRatio * -11f );
        m_lightSaberPart[ 5 ].GetTransform().RotateAround( m_lightSaberPart[ 5 ].GetTransform().up, l_rotateRatio * 7f );
    }

    /// <summary>
    /// All four outer parts move from their recorded starts to the waypoints set in the previous
    /// End method.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapToMidPos1() {
        float l_easing = GGEaseFunctions.ExponentialEaseInOut( m_timer );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[1].GetInitPosition(), m_pos1, l_easing );
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[4].GetInitPosition(), m_pos2, l_easing );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[0].GetInitPosition(), m_pos3, l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[5].GetInitPosition(), m_pos4, l_easing );
    }

    /// <summary>
    /// Clears only m_timer so m_timer2 keeps running into stage 4. It shifts the next waypoints 0.2
    /// on x: parts 1 and 0 toward −x, parts 4 and 5 toward +x.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapToMidPos1End() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers(1);
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 1 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
            m_pos1 = m_pos1 - new Vector3( 0.2f, 0, 0 );
            m_pos2 = m_pos2 - new Vector3( -0.2f, 0, 0 );
            m_pos3 = m_pos3 - new Vector3( 0.2f, 0, 0 );
            m_pos4 = m_pos4 - new Vector3( -0.2f, 0, 0 );
        }
    }

    /// <summary>
    /// Part 1 moves from its recorded start to target 1 on a cubic curve.
    /// </summary>
    void GradualSwitchToTarget1() {
        float l_easing = GGEaseFunctions.CubicEaseInOut( m_timer );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), l_easing );

    }

    /// <summary>
    /// Records parts 1 and 4 and sets their waypoints 10% of the way toward the inside piece for
    /// the next stage.
    /// </summary>
    void GradualSwitchToTarget1End() {
        if ( m_timer == 1 ) {
            m_partsCounter++;
            ResetTimers();

            m_lightSaberPart[ 1 ].SetInitPosition();

            m_pos1 = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition(), 0.1f );

            m_lightSaberPart[ 4 ].SetInitPosition();

            m_pos2 = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition(), 0.1f );

        }
    }

    /// <summary>
    /// The holder makes three full turns about Y. Parts 1 to 4 turn with it and come back to the
    /// same world spots, while the caps, detached earlier, do not. The caps chase their midpoints
    /// and re-record their start each frame, so the End method sees their final spots.
    /// </summary>
    void ConfidentHandleCapMoveToMidPoint1() {
        m_tPositionsHolder.eulerAngles = Vector3.Lerp( Vector3.zero, new Vector3( 0f, 360f * 3, 0f ), GGEaseFunctions.CubicEaseInOut( m_timer ) );
        float l_easing = GGEaseFunctions.ExponentialEaseIn( m_timer );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetPosition(), m_pos1, l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetPosition(), m_pos2, l_easing );
        m_lightSaberPart[ 0 ].SetInitPosition();
        m_lightSaberPart[ 5 ].SetInitPosition();
    }

    /// <summary>
    /// Freezes every part and returns the caps to the holder for the remaining stages.
    /// </summary>
    void ConfidentHandleCapMoveToMidPoint1End() {
        if(m_timer == 1) {
            m_partsCounter++;
            ResetTimers();
            SetKinematic( true );
            m_lightSaberPart[ 0 ].GetTransform().SetParent( m_tPositionsHolder );
            m_lightSaberPart[ 5 ].GetTransform().SetParent( m_tPositionsHolder );
        }
    }

    /// <summary>
    /// Same from-start lerp as stage 3, toward the x-shifted waypoints set by
    /// GradualShiftsHandleSwitchTopCapToMidPos1End.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapToMidPos2() {
        float l_easing = GGEaseFunctions.ExponentialEaseInOut( m_timer );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetInitPosition(), m_pos1, l_easing );
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetInitPosition(), m_pos2, l_easing );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_pos3, l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_pos4, l_easing );
    }

    /// <summary>
    /// Fires only once both clocks are at 1. It captures head offsets and cap poses for the final
    /// fit in stage 5.
    /// </summary>
    void GradualShiftsHandleSwitchTopCapToMidPos2End() {
        if ( m_timer == 1 && m_timer2 == 1 ) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 1 ].SetCenterToHeadDir();
            m_lightSaberPart[ 4 ].SetCenterToHeadDir();
            m_lightSaberPart[ 0 ].SetCenterToHeadDir();
            m_lightSaberPart[ 5 ].SetCenterToHeadDir();
            m_lightSaberPart[ 0 ].SetInitRotation();
            m_lightSaberPart[ 5 ].SetInitRotation();
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
        }
    }

    /// <summary>
    /// Parts 1 and 4 move from their recorded starts to the 10% waypoints on a cubic curve.
    /// </summary>
    void GradualSwitchTopToMidPos() {
        float l_easing = GGEaseFunctions.CubicEaseInOut( m_timer );
        m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetInitPosition(), m_pos1, l_easing );
        m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetInitPosition(), m_pos2, l_easing );
    }

    /// <summary>
    /// Freezes parts 1 and 4 and records their poses; the next stage rotates them from those
    /// recorded rotations.
    /// </summary>
    void GradualSwitchTopToMidPosEnd() {
        if(m_timer == 1) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 1 ].SetInitPosition();
            m_lightSaberPart[ 1 ].SetInitRotation();
            m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitRotation();
        }
    }

    /// <summary>
    /// The caps move from their recorded starts to m_pos3 and m_pos4 while their rotation chases
    /// the common end orientation.
    /// </summary>
    void ConfidentHandleCapMoveToMidPoint2() {
        float l_easing = GGEaseFunctions.CubicEaseInOut( m_timer );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_pos3, l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_pos4, l_easing );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetRotation(), m_rightQuaternion, l_easing );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetRotation(), m_rightQuaternion, l_easing );
    }

    /// <summary>
    /// Captures cap head offsets and rotations for the final cap fit in stage 6.
    /// </summary>
    void ConfidentHandleCapMoveToMidPoint2End() {
        if(m_timer == 1) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
            m_lightSaberPart[ 0 ].SetCenterToHeadDir();
            m_lightSaberPart[ 5 ].SetCenterToHeadDir();
            m_lightSaberPart[ 0 ].SetInitRotation();
            m_lightSaberPart[ 5 ].SetInitRotation();
        }
    }

    /// <summary>
    /// Final fit: parts 1 and 4 seat their heads on part 2, and the caps seat against the tails of
    /// parts 1 and 4.
    /// </summary>
    void GradualShiftsAssembleHandleSwitchTopCap() {
        float l_easing = GGEaseFunctions.ExponentialEaseIn( m_timer );
        m_lightSaberPart[1].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), l_easing );
        m_lightSaberPart[4].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), l_easing );
        // The caps' easing is quadratic in-out applied to the exponential ease-in value, so the
        // caps lag behind parts 1 and 4.
        l_easing = GGEaseFunctions.QuadraticEaseInOut( l_easing );
        // Part 0's target is part 1's tail minus the length of part 0's head offset along the
        // tail's up axis. Part 5 subtracts its full recorded offset vector from part 4's tail.
        // Targets are read every frame, so they follow parts 1 and 4 as these move.
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[0].GetInitPosition(), m_lightSaberPart[1].GetTailPosition() - ( m_lightSaberPart[ 0 ].GetCenterToHeadDir().magnitude * m_lightSaberPart[ 1 ].GetTailDirection() ), l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[4].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), l_easing );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_lightSaberPart[ 1 ].GetTailRotation(), l_easing );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_lightSaberPart[ 4 ].GetTailRotation(), l_easing );
    }

    /// <summary>
    /// Switches straight to RotateToVertical without advancing the counter, and captures the holder
    /// angles and scale that state starts from.
    /// </summary>
    void GradualShiftsAssembleHandleSwitchTopCapEnd() {
        if(m_timer == 1) {
            ResetTimers();
            m_assemblyState = AssemblyState.RotateToVertical;
            m_initEuler = m_tPositionsHolder.eulerAngles;
            m_initScale = m_tPositionsHolder.localScale;
        }
    }

    /// <summary>
    /// Linear turn from the recorded rotations, so the turn speed is constant over the stage.
    /// </summary>
    void GradualRotateSwitchTop() {
        m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetInitRot(), m_rightQuaternion, m_timer );
        m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetInitRot(), m_rightQuaternion, m_timer );
    }

    /// <summary>
    /// Captures head offsets after the turn, so the next stage's seat targets match the final
    /// orientation.
    /// </summary>
    void GradualRotateSwitchTopEnd() {
        if(m_timer == 1) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 1 ].SetCenterToHeadDir();
            m_lightSaberPart[ 4 ].SetCenterToHeadDir();
        }
    }

    /// <summary>
    /// Final Confident fit, using the same cap targets as the other behaviours but an exponential
    /// in-out curve from recorded starts.
    /// </summary>
    void ConfidentAssembleHandleCap() {
        float l_easing = GGEaseFunctions.ExponentialEaseInOut( m_timer );
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTailPosition() - ( m_lightSaberPart[ 0 ].GetCenterToHeadDir().magnitude * m_lightSaberPart[ 1 ].GetTailDirection() ), l_easing );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[4].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), l_easing );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_lightSaberPart[ 1 ].GetTailRotation(), l_easing );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_lightSaberPart[ 4 ].GetTailRotation(), l_easing );
    }

    /// <summary>
    /// Ends the Confident path by switching to RotateToVertical with the holder's current angles
    /// and scale as the start.
    /// </summary>
    void ConfidentAssembleHandleCapEnd() {
        if ( m_timer == 1 ) {
            ResetTimers();
            m_assemblyState = AssemblyState.RotateToVertical;
            m_initEuler = m_tPositionsHolder.eulerAngles;
            m_initScale = m_tPositionsHolder.localScale;
        }
    }

    /// <summary>
    /// The factor is linear, but the lerp starts from the current spot, so movement is fast early
    /// and slows as the gap shrinks.
    /// </summary>
    void GradualAssembleSwitchTop() {
        m_lightSaberPart[1].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), m_timer );
        m_lightSaberPart[4].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), m_timer );
    }

    void GradualAssembleSwitchTopEnd() {
        if ( m_timer == 1 ) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 1 ].SetInitPosition();
            m_lightSaberPart[ 4 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
            m_lightSaberPart[0].SetInitRotation();
            m_lightSaberPart[5].SetInitRotation();
        }
    }

    /// <summary>
    /// Linear move and turn from recorded starts to target 1 and the common end orientation.
    /// </summary>
    void GradualHandleCapToTarget1() {
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_lightSaberPart[ 0 ].GetTarget1Position(), m_timer );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[ 5 ].GetTarget1Position(), m_timer );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_rightQuaternion, m_timer );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_rightQuaternion, m_timer );
    }

    /// <summary>
    /// Records cap poses and head offsets and freezes the caps for the final fit in stage 8.
    /// </summary>
    void GradualHandleCapToTarget1End() {
        if ( m_timer == 1 ) {
            ResetTimers();
            m_partsCounter++;
            m_lightSaberPart[ 0 ].SetInitPosition();
            m_lightSaberPart[ 5 ].SetInitPosition();
            m_lightSaberPart[ 0 ].SetInitRotation();
            m_lightSaberPart[ 5 ].SetInitRotation();
            m_lightSaberPart[ 0 ].SetCenterToHeadDir();
            m_lightSaberPart[ 5 ].SetCenterToHeadDir();
            m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;
        }
    }

    /// <summary>
    /// Same cap seating targets as the Confident fit, with a linear factor from recorded starts.
    /// </summary>
    void GradualAssembleHandleCap() {
        m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), ( m_lightSaberPart[ 1 ].GetTailPosition() - ( m_lightSaberPart[0].GetCenterToHeadDir().magnitude * m_lightSaberPart[1].GetTailDirection() ) ), m_timer );
        m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[ 4 ].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), m_timer );
        m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_lightSaberPart[ 1 ].GetTailRotation(), m_timer );
        m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_lightSaberPart[ 4 ].GetTailRotation(), m_timer );
    }

    /// <summary>
    /// Last Gradual stage: switches to RotateToVertical with the holder's current angles and scale
    /// as the start.
    /// </summary>
    void GradualAssembleHandleCapEnd() {
        if(m_timer == 1) {
            ResetTimers();
            m_partsCounter++;
            m_assemblyState = AssemblyState.RotateToVertical;
            m_initEuler = m_tPositionsHolder.eulerAngles;
            m_initScale = m_tPositionsHolder.localScale;
        }
    }

    /// <summary>
    /// Runs a Confident-like assembly in one coroutine, each phase about one second of frames.
    /// Update keeps calling ApplyUpwardForce meanwhile, so parts still dynamic keep being pulled
    /// until a phase makes them kinematic. It finishes by switching to RotateToVertical.
    /// </summary>
    IEnumerator AlternateConfidentAnimation() {
        m_bIsAssembling = true;

        // this for loop simply re-init pos and rot.
        int l_partCount = m_lightSaberPart.Length;
        // Every part's current pose becomes its start, since physics has moved the parts since
        // Lift ended.
        for(int i = 0; i < l_partCount; i++) {
            m_lightSaberPart[i].SetInitPosition();
            m_lightSaberPart[i].SetInitRotation();
        }

        // continue on to initialize crystal without colliders
        m_lightSaberPart[3].GetRigidbody().GetComponent<Collider>().enabled = false;


        // run crystal's animation
        float sec = 0f;
        float easing = 0f;
        // sec can pass 1 on the last frame. Vector3.Lerp and Quaternion.Lerp clamp their factor to
        // 0..1.
        while(sec < 1) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.QuadraticEaseInOut( sec );
            m_lightSaberPart[ 3 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 3 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 3 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 3 ].GetTarget2Position(), easing );
            yield return null;
        }
        // Crystal and inside piece are frozen before the inside piece turns and moves, so the lift
        // force no longer acts on them.
        m_lightSaberPart[ 3 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 2 ].GetRigidbody().isKinematic = true;

        // run inside's animation
        sec = 0f;
        while(sec < 1) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.ExponentialEaseOut( sec );
            m_lightSaberPart[ 2 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 2 ].GetInitRot(), m_rightQuaternion, easing );
            yield return null;
        }

        sec = 0f;
        while ( sec < 1f ) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.ExponentialEaseIn( sec );
            m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetPosition(), m_lightSaberPart[ 2 ].GetTarget2Position(), easing );
            yield return null;
        }
        // The crystal's collider comes back once the inside piece has reached target 2.
        m_lightSaberPart[ 3 ].GetRigidbody().GetComponent<Collider>().enabled = true;

        sec = 0f;
        while ( sec < 1f ) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.QuadraticEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), easing );

            m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), easing );
            yield return null;
        }
        // Freezes parts 1 and 4 and captures their spots and head offsets for the seating phase.
        m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetCenterToHeadDir();
        m_lightSaberPart[ 4 ].SetCenterToHeadDir();

        sec = 0f;
        while(sec < 1f) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.QuadraticEaseInOut( sec );
            m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetPosition(), m_lightSaberPart[ 0 ].GetTarget1Position(), easing );

            m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetPosition(), m_lightSaberPart[ 5 ].GetTarget1Position(), easing );
            yield return null;
        }
        m_lightSaberPart[0].GetRigidbody().isKinematic = true;
        m_lightSaberPart[5].GetRigidbody().isKinematic = true;

        sec = 0f;
        while (sec < 1f) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.QuadraticEaseInOut(sec);
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), easing );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), easing );
            yield return null;
        }
        // Cap starts and head offsets are captured after parts 1 and 4 are seated, so the cap
        // targets read tails in their final place.
        m_lightSaberPart[ 0 ].SetInitPosition();
        m_lightSaberPart[ 5 ].SetInitPosition();

        m_lightSaberPart[ 0 ].SetCenterToHeadDir();
        m_lightSaberPart[ 5 ].SetCenterToHeadDir();

        sec = 0f;
        while(sec < 1) {
            sec += Time.deltaTime;
            easing = GGEaseFunctions.QuadraticEaseInOut( sec );
            m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), ( m_lightSaberPart[ 1 ].GetTailPosition() - ( m_lightSaberPart[0].GetCenterToHeadDir().magnitude * m_lightSaberPart[1].GetTailDirection() ) ), easing );
            m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[ 4 ].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), easing );
            yield return null;
        }
        // The coroutine ends here. Update then runs RotateToVertical using the holder angles and
        // scale captured next.
        m_assemblyState = AssemblyState.RotateToVertical;
        m_initEuler = m_tPositionsHolder.eulerAngles;
        m_initScale = m_tPositionsHolder.localScale;
    }

    /// <summary>
    /// Each phase takes 2 s because sec advances by deltaTime / 2. The cap fit takes 4 s, followed
    /// by a 1 s pause. Parts not yet placed are jittered every frame, not on the shake timer.
    /// </summary>
    IEnumerator AlternateGradualShiftsAnimation() {
        m_bIsAssembling = true;

        // this for loop simply re-init pos and rot.
        int l_partCount = m_lightSaberPart.Length;
        for ( int i = 0; i < l_partCount; i++ ) {
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
        }
        float sec = 0;

        // run inside's animation
        m_lightSaberPart[2].GetRigidbody().isKinematic = true;
        // Only the inside piece is frozen at first. The other parts stay dynamic under the lift
        // force while being shaken.
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            // The inside piece swings out to offsets of its target-1 point, first (+2, +2) and
            // then (−1, +2), before dropping to target 2 together with the crystal.
            m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetInitPosition(), m_lightSaberPart[ 2 ].GetTarget1Position()+new Vector3(2f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[2].SetInitPosition();
        m_lightSaberPart[2].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetInitPosition(), m_lightSaberPart[ 2 ].GetTarget1Position()+new Vector3(-1f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 2 ].SetInitPosition();
        m_lightSaberPart[ 2 ].SetInitRotation();
        m_lightSaberPart[ 3 ].SetInitPosition();
        m_lightSaberPart[ 3 ].SetInitRotation();
        // Both pieces are frozen before the joint move so physics does not pull them off their
        // path.
        m_lightSaberPart[ 3 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 2 ].GetRigidbody().isKinematic = true;
        while ( sec < 1 ) {
            sec += Time.deltaTime / 2f;
            GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
            float easing = GGEaseFunctions.CircularEaseInOut( sec );
            m_lightSaberPart[ 3 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 3 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 3 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 3 ].GetTarget2Position(), easing );
            m_lightSaberPart[ 2 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 2 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetPosition(), m_lightSaberPart[ 2 ].GetTarget2Position(), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetInitRotation();
        m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 4, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTarget1Position()+new Vector3(-1f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 4, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTarget1Position()+new Vector3(2f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 4, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.CircularEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 1 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 1 ].GetTarget1Position(), easing );
            yield return null;
        }
        m_lightSaberPart[ 1 ].GetRigidbody().isKinematic = true;

        sec = 0;
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitRotation();
        m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetInitPosition(), m_lightSaberPart[ 4 ].GetTarget1Position()+new Vector3(2f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetInitPosition(), m_lightSaberPart[ 4 ].GetTarget1Position()+new Vector3(-2f,2f,0f), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.CircularEaseInOut( sec );
            m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), easing );
            yield return null;
        }
        m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;

        sec = 0;
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitRotation();
        while ( sec < 1 ) {
            GradualShakeLightsaberPart( new int[] { 0, 5 } );
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.CircularEaseInOut( sec );
            m_lightSaberPart[ 4 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 4 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 4 ].GetTarget1Position(), easing );
            yield return null;
        }
        m_lightSaberPart[ 4 ].GetRigidbody().isKinematic = true;

        sec = 0;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetInitRotation();
        m_lightSaberPart[ 4 ].SetInitRotation();
        m_lightSaberPart[ 1 ].SetCenterToHeadDir();
        m_lightSaberPart[ 4 ].SetCenterToHeadDir();
        while ( sec < 1 ) {
            sec += Time.deltaTime / 2f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), easing );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), easing );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 0 ].SetInitPosition();
        m_lightSaberPart[ 5 ].SetInitPosition();
        m_lightSaberPart[ 0 ].SetInitRotation();
        m_lightSaberPart[ 5 ].SetInitRotation();
        m_lightSaberPart[ 0 ].SetCenterToHeadDir();
        m_lightSaberPart[ 5 ].SetCenterToHeadDir();
        m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;
        while(sec < 1) {
            sec += Time.deltaTime / 4f;
            float easing = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_lightSaberPart[ 1 ].GetTailRotation(), easing );
            m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_lightSaberPart[ 4 ].GetTailRotation(), easing );
            m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTailPosition() - ( m_lightSaberPart[ 0 ].GetCenterToHeadDir().magnitude * m_lightSaberPart[ 1 ].GetTailDirection() ), easing );
            m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[4].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), easing );
            yield return null;
        }
        m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;

        // Holds the assembled pose for one second before the turn to vertical.
        yield return new WaitForSeconds( 1f );

        m_assemblyState = AssemblyState.RotateToVertical;
        m_initEuler = m_tPositionsHolder.eulerAngles;
        m_initScale = m_tPositionsHolder.localScale;
        yield return null;
    }

    /// <summary>
    /// Three passes visit every part in index order for 0.5 s each, because sec advances by 2 ×
    /// deltaTime. They send each part to target 1, then 2 below it, then back, each time with a
    /// fresh random rotation. Then the crystal and inside piece go to target 2, the others to
    /// target 1 with the common orientation, and the usual seating follows.
    /// </summary>
    IEnumerator AlternateGradualAnimation() {
        m_bIsAssembling = true;

        int l_partCount = m_lightSaberPart.Length;
        for ( int i = 0; i < l_partCount; i++ ) {
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
        }

        float sec = 0;
        float easings = 0;

        for ( int i = 0; i < l_partCount; i++ ) {
            sec = 0;
            // Drawn once per part per pass, so each part tumbles toward a different random
            // orientation.
            Quaternion l_randomRotation = Quaternion.Euler( new Vector3( Random.Range( -180f, 180f ), Random.Range( -180f, 180f ), Random.Range( -180f, 180f ) ) );
            while(sec < 1) {
                GradualShakeLightsaberPart( new int[] { 0, 1, 2, 3, 4, 5 } );
                sec += Time.deltaTime * 2f;
                easings = GGEaseFunctions.ExponentialEaseOut( sec );
                m_lightSaberPart[ i ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ i ].GetInitPosition(), m_lightSaberPart[ i ].GetTarget1Position(), easings );
                m_lightSaberPart[ i ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ i ].GetInitRot(), l_randomRotation, easings );
                yield return null;
            }
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
            // One extra frame passes between parts.
            yield return null;
        }

        for ( int i = 0; i < l_partCount; i++ ) {
            sec = 0;
            Quaternion l_randomRotation = Quaternion.Euler( new Vector3( Random.Range( -180f, 180f ), Random.Range( -180f, 180f ), Random.Range( -180f, 180f ) ) );
            while ( sec < 1 ) {
                GradualShakeLightsaberPart( new int[] { 0, 1, 2, 3, 4, 5 } );
                sec += Time.deltaTime * 2f;
                easings = GGEaseFunctions.ExponentialEaseOut( sec );
                m_lightSaberPart[ i ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ i ].GetInitPosition(), m_lightSaberPart[ i ].GetTarget1Position()+new Vector3(0,-2,0), easings );
                m_lightSaberPart[ i ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ i ].GetInitRot(), l_randomRotation, easings );
                yield return null;
            }
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
            yield return null;
        }

        for ( int i = 0; i < l_partCount; i++ ) {
            sec = 0;
            Quaternion l_randomRotation = Quaternion.Euler( new Vector3( Random.Range( -180f, 180f ), Random.Range( -180f, 180f ), Random.Range( -180f, 180f ) ) );
            while ( sec < 1 ) {
                GradualShakeLightsaberPart( new int[] { 0, 1, 2, 3, 4, 5 } );
                sec += Time.deltaTime * 2f;
                easings = GGEaseFunctions.ExponentialEaseOut( sec );
                m_lightSaberPart[ i ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ i ].GetInitPosition(), m_lightSaberPart[ i ].GetTarget1Position(), easings );
                m_lightSaberPart[ i ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ i ].GetInitRot(), l_randomRotation, easings );
                yield return null;
            }
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
            yield return null;
        }

        // Crystal and inside piece move and turn together from their recorded rotations, chasing
        // target 2 from their current spots.
        sec = 0f;
        while(sec < 1) {
            sec += Time.deltaTime;
            float easing = GGEaseFunctions.ExponentialEaseOut( sec );
            m_lightSaberPart[ 3 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 3 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 3 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 3 ].GetPosition(), m_lightSaberPart[ 3 ].GetTarget2Position(), easing );

            m_lightSaberPart[ 2 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 2 ].GetInitRot(), m_rightQuaternion, easing );
            m_lightSaberPart[ 2 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 2 ].GetPosition(), m_lightSaberPart[ 2 ].GetTarget2Position(), easing );
            yield return null;
        }

        for ( int i = 0; i < l_partCount; i++ ) {
            // The crystal and inside piece were placed in the previous phase, so only the four
            // outer parts move here.
            if ( i == 3 || i == 2 ) continue;
            sec = 0;
            while ( sec < 1 ) {
                GradualShakeLightsaberPart( new int[] { 0, 1, 4, 5 } );
                sec += Time.deltaTime * 2f;
                easings = GGEaseFunctions.ExponentialEaseOut( sec );
                m_lightSaberPart[ i ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ i ].GetInitPosition(), m_lightSaberPart[ i ].GetTarget1Position(), easings );
                m_lightSaberPart[ i ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ i ].GetInitRot(), m_rightQuaternion, easings );
                yield return null;
            }
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = true;
            m_lightSaberPart[ i ].SetInitPosition();
            m_lightSaberPart[ i ].SetInitRotation();
            yield return null;
        }

        // Head offsets of parts 1 and 4 are captured after their rotation phase so seating uses
        // the final orientation.
        sec = 0;
        m_lightSaberPart[ 1 ].SetInitPosition();
        m_lightSaberPart[ 4 ].SetInitPosition();
        m_lightSaberPart[ 1 ].SetCenterToHeadDir();
        m_lightSaberPart[ 4 ].SetCenterToHeadDir();
        while(sec < 1) {
            sec += Time.deltaTime;
            easings = GGEaseFunctions.ExponentialEaseInOut( sec );
            m_lightSaberPart[ 1 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 1 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[1].GetCenterToHeadDir(), easings );
            m_lightSaberPart[ 4 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 4 ].GetPosition(), m_lightSaberPart[ 2 ].GetPosition() - m_lightSaberPart[4].GetCenterToHeadDir(), easings );
            yield return null;
        }

        sec = 0;
        m_lightSaberPart[ 0 ].SetInitPosition();
        m_lightSaberPart[ 5 ].SetInitPosition();
        m_lightSaberPart[ 0 ].SetInitRotation();
        m_lightSaberPart[ 5 ].SetInitRotation();
        m_lightSaberPart[ 0 ].SetCenterToHeadDir();
        m_lightSaberPart[ 5 ].SetCenterToHeadDir();
        while ( sec < 1 ) {
            sec += Time.deltaTime;
            easings = GGEaseFunctions.ExponentialEaseIn( sec );
            m_lightSaberPart[ 0 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 0 ].GetInitRot(), m_lightSaberPart[ 1 ].GetTailRotation(), easings );
            m_lightSaberPart[ 5 ].GetTransform().rotation = Quaternion.Lerp( m_lightSaberPart[ 5 ].GetInitRot(), m_lightSaberPart[ 4 ].GetTailRotation(), easings );
            m_lightSaberPart[ 0 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 0 ].GetInitPosition(), m_lightSaberPart[ 1 ].GetTailPosition() - ( m_lightSaberPart[ 0 ].GetCenterToHeadDir().magnitude * m_lightSaberPart[ 1 ].GetTailDirection() ), easings );
            m_lightSaberPart[ 5 ].GetTransform().position = Vector3.Lerp( m_lightSaberPart[ 5 ].GetInitPosition(), m_lightSaberPart[4].GetTailPosition() - m_lightSaberPart[5].GetCenterToHeadDir(), easings );
            yield return null;
        }
        m_lightSaberPart[ 0 ].GetRigidbody().isKinematic = true;
        m_lightSaberPart[ 5 ].GetRigidbody().isKinematic = true;

        yield return new WaitForSeconds( 1f );

        m_assemblyState = AssemblyState.RotateToVertical;
        m_initEuler = m_tPositionsHolder.eulerAngles;
        m_initScale = m_tPositionsHolder.localScale;
        yield return null;
    }

    /// <summary>
    /// Stops every coroutine on this behaviour, not only the alternate ones. It clears the guard so
    /// a later Assemble frame can start one again, and returns all parts to physics.
    /// </summary>
    void cancelAlternateAnimations() {
        StopAllCoroutines();
        m_bIsAssembling = false;
        for ( int i = 0; i < m_lightSaberPart.Length; i++ ) {
            m_lightSaberPart[ i ].GetRigidbody().isKinematic = false;
        }
    }

    /// <summary>
    /// A value type held in an array. Setters persist only when called on the array element itself;
    /// a copy in a local keeps its own fields.
    /// </summary>
    struct LightSaberPart {
        Transform m_t;
        Transform m_tMesh;
        Transform m_tHead;
        Transform m_tTail;
        Transform m_tTarget1;
        Transform m_tTarget2;
        Rigidbody m_rb;
        bool m_bIsLifted;
        Vector3 m_initPos;
        Quaternion m_initRotation;
        Vector3 m_initEuler;
        Collider m_collider;
        MeshRenderer m_renderer;
        Vector3 m_centerToHeadDir;
        /// <summary>
        /// Wraps a spawned part with its Rigidbody and its two target transforms.
        /// </summary>
        public LightSaberPart( Transform p_t, Rigidbody p_rb, Transform p_tTarget1, Transform p_tTarget2 ) {
            m_t = p_t;
            // Looks up children named Mesh, Head and Tail. SetCenterToHeadDir needs Head, and the
            // tail getters need Tail.
            m_tMesh = m_t.FindChild( "Mesh" );
            m_tHead = m_t.FindChild( "Head" );
            m_tTail = m_t.FindChild( "Tail" );
            m_rb = p_rb;
            m_tTarget1 = p_tTarget1;
            m_tTarget2 = p_tTarget2;
            m_bIsLifted = false;
            // The start position defaults to the spawn spot. Rotation and head offset stay
            // identity and zero until their setters run.
            m_initPos = m_t.position;
            // The collider on the part's root is the one SetCollider toggles, so the prefab needs
            // one there.
            m_collider = m_t.GetComponent<Collider>();
            m_initRotation = Quaternion.identity;
            m_initEuler = Vector3.zero;
            m_centerToHeadDir = Vector3.zero;
            // Without a Mesh child the renderer stays null and the material methods cannot be
            // used.
            if ( m_tMesh != null ) {
                m_renderer = m_tMesh.GetComponent<MeshRenderer>();
            } else {
                m_renderer = null;
            }
        }
        public Transform GetTransform() { return m_t; }
        public Rigidbody GetRigidbody() { return m_rb; }
        public Vector3 GetPosition() { return m_t.position; }
        public Quaternion GetRotation() { return m_t.rotation; }
        public Quaternion GetTailRotation() { return m_tTail.rotation; }
        public Vector3 GetTailPosition() { return m_tTail.position; }
        public void SetCenterToHeadDir() {
            // World-space offset at the moment of the call. It does not follow later rotation of
            // the part.
            m_centerToHeadDir = m_tHead.position - m_t.position;
        }
        public Vector3 GetCenterToHeadDir() { return m_centerToHeadDir; }
        /// <summary>
        /// The tail's up axis in world space, used to place part 0's centre behind part 1's tail.
        /// </summary>
        public Vector3 GetTailDirection() { return m_tTail.up; }
        public Vector3 GetTarget1Position() { return m_tTarget1.position; }
        public Vector3 GetTarget2Position() { return m_tTarget2.position; }
        public void MoveToTarget2Position() { m_t.position = m_tTarget2.position; }
        public bool IsLifted() { return m_bIsLifted; }
        public void SetIsLifted(bool p_bIsLifted) { m_bIsLifted = p_bIsLifted; }
        public Vector3 GetInitPosition() { return m_initPos; }
        /// <summary>
        /// Start positions are world positions, so they stay valid when a part is reparented
        /// between the holder and this object.
        /// </summary>
        public void SetInitPosition() { m_initPos = m_t.position; }
        public void SetInitRotation() { m_initRotation = m_t.rotation; }
        public Quaternion GetInitRot() { return m_initRotation; }
        public void SetInitEuler() { m_initEuler = m_t.eulerAngles; }
        public Vector3 GetInitEuler() { return m_initEuler; }
        public void SetLocalScale(Vector3 p_scale) { m_t.localScale = p_scale; }
        public void SetCollider(bool p_isEnabled) { m_collider.enabled = p_isEnabled; }
        public Material GetMaterial() { return m_renderer.material; }
        public void SetMaterial(Material p_material) { m_renderer.material = p_material; }
    }
}
