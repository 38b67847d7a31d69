using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps one manager alive, a shared emissive crystal material and two pools. It shows at most two
/// forks ahead of the one the player stands in, index 0 on the left and index 1 on the right.
/// </summary>
public class CaveManager : MonoBehaviour {
    public static CaveManager instance;

    [SerializeField]
    private Material m_emissiveCrystalMatRef;
    private Material m_emissiveCrystalMat;

    public Color m_emissiveColor;
    public float m_emissiveFrom;
    public float m_emissiveTo;
    public float m_emissiveTime;

    public GameObject[] m_forkPrefabs;      //All available fork prefabs.
    public GameObject[] m_cavePrefabs;      //All available end cave prefabs.
    public GameObject m_initialForkPrefab;  //One special fork to start the cave.

    private Transform m_t;                      //Cache manager position.
    private Transform m_currentFork;            //Fork the player currently occupies.
    private Transform m_endCave;                //End cave, last fork, if it exists.
    private Transform[] m_extraForks;           //All left & right forks to the fork the player occupies, both active and shown.

    private List<Transform> m_forkPool;         //Pool of fork game objects. 
    private List<Transform> m_forkBuffer;       //Buffer of fork game objects, remove after delay.

    private List<Transform> m_endCavePool;      //Pool of end cave game objects.
    private List<Transform> m_endCaveBuffer;    //Buffer of end cave game objects, remove after delay.

    private Transform m_initialFork;            //Spawn a special fork first to start the cave.

    private bool m_isInitialFork = true;        //Free up the initial fork the first time.
    private bool m_willReachEnd;                //Determine wether this fork will be the last one or not.

    private float m_counter;                    //Countdown to change the emissive color of the crystals.

    private int m_numberOfCaves = 3;

    private int m_checkpoint;                   //We need to know which checkpoint we are in now

    #region Initialization.
    void Awake() {
        //Initialize singleton.
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }

        // Each manager gets its own copy of the material, so the pulse set in Update never changes
        // the referenced asset. Every fork and cave gets this one copy, so a single color change
        // pulses all of them.
        m_emissiveCrystalMat = new Material(m_emissiveCrystalMatRef);
        m_emissiveCrystalMat.EnableKeyword("_EMISSION");

        m_t = transform;                                        //Cache the position of the manager.

        m_forkPool = new List<Transform>();                     //Initialize fork pool.
        m_forkBuffer = new List<Transform>();                   //Initialize fork buffer.
        // Index 0 always holds a fork. Index 1 holds either a fork or, once the end is chosen, an
        // end cave.
        m_extraForks = new Transform[2];                        //Limitation: only 2 forks shown at all times.

        m_endCavePool = new List<Transform>();                  //Initialize end cave pool.
        m_endCaveBuffer = new List<Transform>();                //Initialize end cave buffer.

        // The initial fork lives outside the pool. It is only hidden later, never returned, so it
        // can't be picked again as an extra fork.
        m_initialFork = Instantiate(m_initialForkPrefab, m_t.position, Quaternion.identity).transform;  //Create initial fork with a special prefab.
        m_initialFork.GetComponent<Fork>().SetCrystalMaterials(m_emissiveCrystalMat);
        m_initialFork.SetParent(CaveScreenLoader.Instance.GetTransform());

        // The pool must be filled before InitializeCave draws from it. Otherwise Random.Range(0,
        // 0) gives index 0 on an empty list and throws.
        PreloadPool();                                          //Preload fork and end cave pool.
        InitializeCave();                                       //Spawn the first fork.
    }
    #endregion

    #region Update
    void Update () {
        //Just the emissive color of the crystals in the caves.
        m_counter += Time.deltaTime;

        // The ratio passes 1 for the single frame before the swap. Lerp clamps it, so the value
        // never goes beyond m_emissiveTo.
        m_emissiveCrystalMat.SetColor("_EmissionColor", m_emissiveColor * Mathf.Lerp(m_emissiveFrom, m_emissiveTo, m_counter / m_emissiveTime));

        // Swapping the ends makes a ping-pong pulse. With 0 and 1 over 2 seconds, it rises for 2
        // seconds and falls for 2, and repeats.
        if(m_counter > m_emissiveTime) {
            m_counter = 0f;
            float tmp = m_emissiveTo;
            m_emissiveTo = m_emissiveFrom;
            m_emissiveFrom = tmp;
        }
    }
    #endregion

    #region Auxiliary methods.
    /// <summary>
    /// One instance per prefab, so each prefab appears at most once on screen. A single walk needs
    /// at least three forks in the pool: the current fork plus two extras that come back only on
    /// the next call.
    /// </summary>
    private void PreloadPool() {
        //Instantiate all the actual prefabs into the pool (persistency).
        GameObject go;
        for (int i = 0; i < m_forkPrefabs.Length; i++) {
            go = Instantiate(m_forkPrefabs[i], m_t.position, Quaternion.identity);
            go.GetComponent<Fork>().SetCrystalMaterials(m_emissiveCrystalMat);
            go.transform.SetParent(CaveScreenLoader.Instance.GetTransform());
            go.SetActive(false);
            m_forkPool.Add(go.transform);
        }

        for (int i = 0; i < m_cavePrefabs.Length; i++) {
            go = Instantiate(m_cavePrefabs[i], m_t.position, Quaternion.identity);
            go.GetComponent<CrystalCave>().SetCrystalMaterials(m_emissiveCrystalMat);
            go.transform.SetParent(CaveScreenLoader.Instance.GetTransform());
            // The end cave behaviour stays disabled until the player actually enters the cave in
            // SetNextFork.
            go.GetComponent<CrystalCave>().enabled = false;
            go.SetActive(false);
            m_endCavePool.Add(go.transform);
        }
    }
    
    private void InitializeCave() {
        m_currentFork = m_initialFork;     //Get the special fork.
        m_currentFork.GetComponent<Fork>().SwitchLayerSettings(true);
        m_currentFork.position = Vector3.zero;  //Place the special fork in the right position.
        m_currentFork.gameObject.SetActive(true);

        //Spawn one fork visible which is not the special fork.
        int rand = UnityEngine.Random.Range(0, m_forkPool.Count);
        m_extraForks[0] = m_forkPool[rand];
        m_forkPool.RemoveAt(rand);

        SetupFork(m_currentFork, m_extraForks[0], true);    //Place the new visible fork accordingly.

        //Starts the fog and turn off the Holo layer.
        Fork frk = m_extraForks[0].GetComponent<Fork>();
        frk.StartFog();
        frk.SwitchLayerSettings(false);
    }
    #endregion

    #region Set a new fork bw handling
    /// <summary>
    /// Call order matters. The buffers from the previous step are freed first, so these pieces are
    /// back in the pool before new ones are drawn. p_willReachEnd marks the pair spawned by this
    /// call. m_willReachEnd is the value from the previous call.
    /// </summary>
    public void SetNextFork(bool p_bLeft, bool p_willReachEnd = false) {
        Fork frk;
        //Handles the buffer.
        FreeForkBuffer();
        FreeEndCaveBuffer();

        //Stops the fog and enable the Holo layer.
        if(p_bLeft) {
            frk = m_extraForks[0].GetComponent<Fork>();
            frk.StopFog();
            frk.SwitchLayerSettings(true);
        } else if(!m_willReachEnd) {
            frk = m_extraForks[1].GetComponent<Fork>();
            frk.StopFog();
            frk.SwitchLayerSettings(true);
        }

        //If the player is going right and the fork he's going to is the end cave, then it Instantiate the final cave.
        if(!p_bLeft && m_willReachEnd) {
            m_endCave = m_extraForks[1];
            m_currentFork = m_extraForks[1];    //Alias.
            m_endCave.GetComponent<CrystalCave>().enabled = true;

            return;
        }

        // The player turned left away from the end cave. The cave goes to its own buffer so it
        // returns to m_endCavePool and not to the fork pool.
        if(m_willReachEnd) {
            m_forkBuffer.Add(m_currentFork);                    //Buffer current fork.
            m_endCaveBuffer.Add(m_extraForks[1]);               //Buffer end cave.

            m_currentFork = m_extraForks[0];                    //At this point we should be only visualizing 1 fork.
        } else {
            if(!m_isInitialFork) {                              //If we're changing forks because of a player movement.
                m_forkBuffer.Add(m_currentFork);                //Buffer current fork.
                m_forkBuffer.Add(m_extraForks[p_bLeft ? 1 : 0]);//Buffer fork which we're not going to.
            } else {
                m_isInitialFork = false;
            }

            // The chosen slot is not buffered. It becomes the fork the new extras attach to.
            m_currentFork = m_extraForks[p_bLeft ? 0 : 1];      //Assign the fork we're going to be in.
        }
        
        int rand = UnityEngine.Random.Range(0, m_forkPool.Count);
        m_extraForks[0] = m_forkPool[rand];
        m_forkPool.RemoveAt(rand);

        //If it's going to be the end cave, rearrange the pool.
        if(p_willReachEnd) {
            // The cave pool is never shuffled, so its first entry is taken. An empty m_endCavePool
            // throws here.
            m_extraForks[1] = m_endCavePool[0];
            m_endCavePool.RemoveAt(0);
        }else{  //If not, just spawn a normal fork.
            rand = UnityEngine.Random.Range(0, m_forkPool.Count);
            m_extraForks[1] = m_forkPool[rand];
            m_forkPool.RemoveAt(rand);
        }

        //Arrange the new forks accordingly to the one we're standing right now.
        SetupFork(m_currentFork, m_extraForks[0], true);
        SetupFork(m_currentFork, m_extraForks[1], false);

        //Starts the fog and turn off the Holo layer.
        frk = m_extraForks[0].GetComponent<Fork>();
        frk.StartFog();
        frk.SwitchLayerSettings(false);

        //Only start the fog of the right fork if the next one is not the end cave.
        if(!p_willReachEnd) {
            frk = m_extraForks[1].GetComponent<Fork>();
            frk.StartFog();
            frk.SwitchLayerSettings(false);
        }

        // Stored last so the branch above still sees the previous call's value.
        m_willReachEnd = p_willReachEnd;
    }

    /// <summary>
    /// Rotates and moves p_toFork so that its entrance joint meets the chosen exit of p_fromFork.
    /// Exits are found by the child names "Left Exit" and "Right Exit", each holding "Joint" and
    /// "Side".
    /// </summary>
    private void SetupFork(Transform p_fromFork, Transform p_toFork, bool p_bLeft) {
        Transform fromJoint = p_fromFork.Find(p_bLeft ? "Left Exit" : "Right Exit").Find("Joint");
        Transform fromSide = p_fromFork.Find(p_bLeft ? "Left Exit" : "Right Exit").Find("Side");
        Transform toJoint = p_toFork.Find("Entrance").Find("Joint");
        Vector3 diff = fromSide.position - fromJoint.position;

        //1 - hold prefab by center of entrance and rotate it accordingly to it's exit. (Rotate)
        float angle = 90 + ((diff.x < 0 ? 1 : -1) * Vector3.Angle(Vector3.back, diff));
        // Rotate adds to the current rotation, so pieces must come in with identity rotation.
        // RemoveObject resets it.
        p_toFork.Rotate(Vector3.up, angle);
        
        //2 - put the specific prefab accordingly to the joint positions. (Move)
        p_toFork.position = new Vector3(
                                fromJoint.position.x + Mathf.Sign(-diff.z) * Mathf.Abs(toJoint.position.x - p_toFork.position.x),
                                toJoint.position.y,
                                fromJoint.position.z + Mathf.Sign(diff.x) * Mathf.Abs(toJoint.position.z - p_toFork.position.z)
                            );

        //Enable new forks for rendering.
        p_toFork.gameObject.SetActive(true);
    }

    #region Handling buffer.
    private void FreeForkBuffer() {
        // The initial fork is hidden only after the first transition, never sent back to a pool.
        if(!m_isInitialFork && m_initialFork.gameObject.activeSelf) {
            m_initialFork.gameObject.SetActive(false);
        }

        //Remove all unvisible forks until next CheckPoint is reached.
        for(int i = 0; i < m_forkBuffer.Count; i++) {
            RemoveObject(m_forkBuffer[i]);
        }

        m_forkBuffer.Clear();
    }

    private void FreeEndCaveBuffer() {
        //Remove previous end caves.
        for(int i = 0; i < m_endCaveBuffer.Count; i++) {
            RemoveObject(m_endCaveBuffer[i], true);
        }

        m_endCaveBuffer.Clear();
    }

    //Disable forks or end caves and return to pool.
    private void RemoveObject(Transform p_object, bool p_toCavePool = false) {
        //Disable child, cleanup size and rotation.
        p_object.gameObject.SetActive(false);
        // Parks the piece at the manager position with no rotation, so the next SetupFork starts
        // from a known state.
        p_object.position = m_t.position;
        p_object.rotation = Quaternion.identity;

        if(p_toCavePool) {
            m_endCavePool.Add(p_object);
        }else{
            m_forkPool.Add(p_object);
        }
    }
    #endregion

    public void IncrementLevelProgressUI() {
        m_checkpoint++;
    }

    public void IncrementLevelProgressUI(float p_val) {
    }

    #endregion

    public Transform GetCurrentFork() { return m_currentFork; }

    /// <summary>
    /// Returns null until the player has entered an end cave.
    /// </summary>
    public CrystalCave GetCrystalCave() {
        if(m_endCave)
            return m_endCave.GetComponent<CrystalCave>();
        else
            return null;
    }

    public int GetNumberOfCaves() { return m_numberOfCaves; }
}
