/*
 * Runs a minigame in which the ship's height follows a progress value that grows only while the
 * attention reading is at or above a target chosen by difficulty. Awake caches the transforms and
 * the height range. Start begins the music and a 37-second sink intro, and input is enabled by an
 * invoke 38 seconds later or at once through cancelIntro. Once enabled, each Update changes
 * m_progress and tilts the model, then calls xWingMovement, which maps progress to height,
 * switches music loops and fires particles by height band. Holding full progress for m_winTimeMark
 * seconds records the win and schedules the fade to the end screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class XWingController : MonoBehaviour {

	/// <summary>
	/// Set by each Awake so other scripts can reach the controller, so the last one to wake wins;
	/// nothing in this class clears it.
	/// </summary>
	public static XWingController instance;

	/// <summary>
	/// Seconds that progress must stay capped at m_target before the win is recorded; halfway
	/// there, clip 0 plays once.
	/// </summary>
	public float m_winTimeMark;
	public SoundManager m_minigameSoundManager;
	private bool m_r2d2Once;

	private Transform m_xwingTransform;
	private Transform m_xwingModelTransform;
	/// <summary>
	/// Kept between 0 and m_target by the clamps in Update, and mapped linearly onto the height
	/// range by xWingMovement.
	/// </summary>
	private float m_progress;
	private float m_target;
	private float m_minimumYPos;
	private float m_maximumYPos;
	private Vector3 m_initialRotation;
	private Vector3 m_targetRotation;
	private bool m_enabled;
	private float m_winTimer;

	[SerializeField] private Material m_xwingSpecular;
	[SerializeField] private Material m_xwingDiffuse;
	[SerializeField] private MeshRenderer[] m_renderers;
	public DagobahParticleHandler dagobahParticleHandler;

	bool m_bHasPlayedStreamParticles;
	bool m_bHasPlayedMidStreamParticles;
	bool m_bHasPlayedEndStreamParticles;
	bool m_bHasPlayedDripParticles;
	bool m_bHasPlayedDownSplash;
	bool m_bHasPlayedUpSplash;

	/// <summary>
	/// A field initializer, so it reads GameData.instance when the component is constructed; Start
	/// uses it as an array index.
	/// </summary>
	private readonly DifficultySetting m_currentDifficulty = GameData.instance.GetDifficultySetting();
	/// <summary>
	/// Fraction of progress above which the Succeeding loop is chosen; the same value is also
	/// passed to StartBGM.
	/// </summary>
	private float m_bgmLoopThreshold = 0.6f;
	/// <summary>
	/// Starts at 0, so the first frame at or above target has no decay; after that the tiers in
	/// Update set it.
	/// </summary>
	private float m_decayRate;
	private float m_targetAttention;

	public bool bIsIntroPlaying;
	/// <summary>
	/// Gates both movement and the downward drain of progress; it is false during the sink intro
	/// and during a drop.
	/// </summary>
	private bool m_bAbleToMove;

	void Awake() {
		instance = this;
		this.m_xwingTransform = GetComponent<Transform>();
		// The root transform is moved up and down, while this child model is only rotated.
		this.m_xwingModelTransform = this.transform.Find( "XWingModel" ).GetComponent<Transform>();
		this.m_initialRotation = ( this.m_xwingModelTransform != null ) ? this.m_xwingModelTransform.localRotation.eulerAngles : Vector3.zero;
		this.m_targetRotation = Vector3.zero;
		this.m_progress = 0.0f;
		this.m_target = 100.0f;
		// The height span is 7.27 units; for example progress 50 of 100 gives y = -16.77 + 0.5 ×
		// 7.27 = -13.135.
		this.m_minimumYPos = -16.77f;
		this.m_maximumYPos = -9.5f;
		this.m_winTimer = 0.0f;

		m_bHasPlayedDripParticles = false;
		m_bHasPlayedStreamParticles = false;
		m_bHasPlayedMidStreamParticles = false;
		m_bHasPlayedEndStreamParticles = false;

		m_bHasPlayedDownSplash = true;
		// With the up-splash flag clear, the first climb into its band plays that effect.
		m_bHasPlayedUpSplash = false;

		bIsIntroPlaying = true;
		m_bAbleToMove = false;

		for( int i = 0 ; i < m_renderers.Length ; ++i ) {
			m_renderers[i].material = m_xwingDiffuse;
		}
	}

	void Start() {
		m_targetAttention = Constants.DAGOBAH_MINDWAVE_BASE[(int)m_currentDifficulty];
		ThinkGearData.ResetValues();

		m_minigameSoundManager.StartBGM( m_bgmLoopThreshold, 3f );
		m_minigameSoundManager.PlayGameplayClipAtIndex( 1, 1f, 0.2f, 1f, false, -1, false );			//ice cracks
		m_minigameSoundManager.PlayGameplayClipAtIndex( 2, 0f, 1f, 0.2f, true, 0, true );	//background

		// One second later than the 37-second sink, so the ship has settled before input starts.
		Invoke( "EnableInput", 38f );
		StartCoroutine(sinkCoroutine());
	}

	IEnumerator sinkCoroutine() {
		float seconds = 0.0f;
		float duration = 37.0f;

		Vector3 originalPosition = m_xwingTransform.localPosition;
		Vector3 targetPosition = originalPosition;
		targetPosition.y = m_minimumYPos;

		dagobahParticleHandler.playUpSplashParticles();

		// If EnableInput clears bIsIntroPlaying, the loop breaks and movement continues from the
		// current height; otherwise, at 18.5 seconds the ship is halfway down.
		while( seconds < duration ) {
			if( !bIsIntroPlaying ) {
				m_bAbleToMove = true;
				dagobahParticleHandler.stopUpSplashParticles();
				break;
			}
			seconds += Time.deltaTime;
			m_xwingTransform.localPosition = Vector3.Lerp( originalPosition, targetPosition, seconds / duration );
			yield return null;
		}
		dagobahParticleHandler.stopUpSplashParticles();
		m_bAbleToMove = true;
	}

	void EnableInput() {
		GameData.instance.setFirstPlayMinigame();
		this.bIsIntroPlaying = false;
		// The target goes in as a fraction; a target of 60 would pass 0.6.
		ThinkGearData.ShowUI( true, m_targetAttention / 100f );
		this.m_enabled = true;
	}

	/// <summary>
	/// Bands above the lowest height are [1, 3.75) for up splash, [3.75, 4) for stream, [4, 4.5)
	/// for mid stream, [4.5, 5) for end stream and [5, 5.5) for drip, and from 5.5 everything
	/// stops. Each flag makes its effect play once. For example, at y = min + 4.2 the mid-stream
	/// effect plays on the first frame only.
	/// </summary>
	void handleParticles() {
		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 1f ) {
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 3.75f && m_bHasPlayedUpSplash == false ) {
				//play the up splash particle
				dagobahParticleHandler.playUpSplashParticles();
				m_bHasPlayedUpSplash = true;

				// Clearing the later flags here lets a fresh climb through the bands replay each
				// effect.
				m_bHasPlayedDripParticles = false;
				m_bHasPlayedStreamParticles = false;
				m_bHasPlayedMidStreamParticles = false;
				m_bHasPlayedEndStreamParticles = false;
			}
		}

		if( m_bHasPlayedUpSplash ) {
			// Sinking below the up-splash band clears its flag, so the splash plays again on the
			// next climb.
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 1f ) {
				m_bHasPlayedUpSplash = false;
				dagobahParticleHandler.stopUpSplashParticles();
			}
		}

		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 3.75f ) {
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 4f && m_bHasPlayedStreamParticles == false ) {
				dagobahParticleHandler.stopAllParticles();

				m_bHasPlayedUpSplash = false;
				dagobahParticleHandler.playStreamParticles();
				m_bHasPlayedStreamParticles = true;
			}
		}

		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 4f ) {
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 4.5f && m_bHasPlayedMidStreamParticles == false ) {
				dagobahParticleHandler.stopAllParticles();

				dagobahParticleHandler.playMidStreamParticles();
				m_bHasPlayedMidStreamParticles = true;
			}
		}

		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 4.5f ) {
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 5f && m_bHasPlayedEndStreamParticles == false ) {
				dagobahParticleHandler.stopAllParticles();

				dagobahParticleHandler.playEndStreamParticles();
				m_bHasPlayedEndStreamParticles = true;
			}
		}

		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 5f ) {
			if( this.m_xwingTransform.localPosition.y < m_minimumYPos + 5.5f && m_bHasPlayedDripParticles == false ) {
				dagobahParticleHandler.stopAllParticles();
				//play the drip particle
				dagobahParticleHandler.playDripParticles();
				m_bHasPlayedDripParticles = true;
			}
		}

		// This stop is called on every frame the ship stays this high.
		if( this.m_xwingTransform.localPosition.y >= m_minimumYPos + 5.5f ) {
			dagobahParticleHandler.stopAllParticles();
		}
	}

	private void xWingMovement() {
		if( !m_bAbleToMove ) {
			return;	
		}
		// For example, 65 / 100 = 0.65 is above 0.6, so the Succeeding loop is requested.
		float progressRate = this.m_progress / this.m_target;

		this.m_xwingTransform.localPosition = new Vector3( this.m_xwingTransform.localPosition.x,
		                                                   Mathf.Lerp( this.m_minimumYPos, this.m_maximumYPos, this.m_progress / this.m_target ),
		                                                   this.m_xwingTransform.localPosition.z );

		// Neither branch replaces the Completed loop, so the music stays there after a win.
		if( progressRate > m_bgmLoopThreshold ) {
			if( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Completed
				&& m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Succeeding )
			{
				m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Succeeding, 5f );
			}
		} else {
			if( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Completed
				&& m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Base )
			{
				m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Base, 5f );
			}
		}

		handleParticles();
	}

	/// <summary>
	/// Drops the pending invoke and enables input now; the sink loop sees bIsIntroPlaying false on
	/// its next frame and breaks.
	/// </summary>
	public void cancelIntro() {
		StopCoroutine(sinkCoroutine());
		m_minigameSoundManager.StopAllSFX();
		CancelInvoke( "EnableInput" );
		EnableInput();
	}

	void Update() {
		if( this.m_enabled ) {
			if( ThinkGearData.Attention >= m_targetAttention ) {
				// Growth per second is Attention / target minus the decay set on the previous
				// frame. For example, attention 80 with target 60 at decay 0.5 gives 1.333 - 0.5 =
				// 0.833 per second.
				this.m_progress += Time.deltaTime * ( ( ThinkGearData.Attention / m_targetAttention ) - m_decayRate );

				// Decay shrinks as progress rises and is chosen after the increment, so it takes
				// effect on the next frame.
				if( this.m_progress / this.m_target >= 0.85f ) {
					m_decayRate = 0.05f;
				} else if( this.m_progress / this.m_target >= 0.75f ) {
					m_decayRate = 0.15f;
				} else if( this.m_progress / this.m_target >= 0.5f ) {
					m_decayRate = 0.35f;
				} else {
					m_decayRate = 0.50f;
				}

				this.m_xwingModelTransform.localRotation = Quaternion.Slerp( Quaternion.Euler( this.m_initialRotation ), Quaternion.Euler( this.m_targetRotation ), this.m_progress / this.m_target );

				// Overshoot is clamped, and the win timer only counts while progress keeps
				// reaching the cap.
				if( this.m_progress > this.m_target ) {
					this.m_progress = this.m_target;
					this.m_winTimer += Time.deltaTime;
					if( this.m_winTimer >= this.m_winTimeMark ) {
						this.m_enabled = false;

						if( m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Completed ) {
							m_minigameSoundManager.TransitionBGMLoopTo( SoundManager.BgmLoop.Completed, 5f );
						}

						GameData.instance.WonMinigame( Minigames.Dagobah );
						// Clearing m_enabled stops Update's logic, and the end sequence starts 13
						// seconds later.
						Invoke( "EndOfGame", 13 );
					} else {
						if( this.m_winTimer >= this.m_winTimeMark * 0.5f && !m_r2d2Once ) {
							m_minigameSoundManager.PlayGameplayClipAtIndex( 0, 0f, 1f, 1f, false, -1, true );
							m_r2d2Once = true;
						}
					}
				} else {
					// A frame at target attention that does not reach the cap restarts the win
					// count.
					this.m_winTimer = 0.0f;
				}
			} else {
				if( m_bAbleToMove ) {
					// Progress drains at 2 per second, so a full 100 empties in 50 seconds.
					this.m_progress -= Time.deltaTime * 2.0f;
					if( this.m_progress < 0 ) {
						this.m_progress = 0;
					}
				}
				this.m_xwingModelTransform.localRotation = Quaternion.Slerp( Quaternion.Euler( this.m_initialRotation ), Quaternion.Euler( this.m_targetRotation ), this.m_progress / this.m_target );

				//disconnects too much
				if( ThinkGearData.Attention <= 0 && m_bAbleToMove ) {
					// The coroutine clears m_bAbleToMove first, so no second drop starts until
					// this one finishes.
					StartCoroutine( dropShipCoroutine() );
				}
			}
			xWingMovement();
		}
	}

	/// <summary>
	/// Progress is zeroed and, over 1.5 seconds, the ship is eased to the lowest height with a
	/// quartic ease-in while the model rotates back to its initial angle; xWingMovement returns
	/// early throughout.
	/// </summary>
	IEnumerator dropShipCoroutine() {
		m_bAbleToMove = false;
		m_progress = 0;

		float seconds = 0.0f;
		float easings = 0.0f;
		float dropTime = 1.5f;

		Vector3 startingPosition = m_xwingTransform.localPosition;
		Vector3 targetPosition = new Vector3( m_xwingTransform.localPosition.x,
												m_minimumYPos,
												m_xwingTransform.localPosition.z );
		Quaternion initRot = m_xwingModelTransform.localRotation;

		while( seconds < dropTime ) {
			seconds += Time.deltaTime;
			easings = GGEaseFunctions.QuarticEaseIn( ( seconds / dropTime ) );
			m_xwingTransform.localPosition = Vector3.Lerp( startingPosition, targetPosition, easings );
			m_xwingModelTransform.localRotation = Quaternion.Slerp( initRot, Quaternion.Euler( m_initialRotation ), easings );
			yield return null;
		}

		// The down splash plays only when the drop began at least 3.77 units above the bottom.
		if( startingPosition.y >= m_minimumYPos + 3.77f ) {
			dagobahParticleHandler.playDownSplashParticles();
		}
		m_bAbleToMove = true;

		yield return null;
	}

	void EndOfGame() {
		StartCoroutine( endOfGameCoroutine() );
	}

	IEnumerator endOfGameCoroutine() {
		yield return new WaitForSeconds(1f);
		m_minigameSoundManager.StopSFXAlternateSource(0);
		if( GameData.instance.GetDifficultySetting() == DifficultySetting.Padawan ) {
			// Random.Range with integers excludes the upper bound, so this picks clip 3 or 4.
			m_minigameSoundManager.PlayGameplayClipAtIndex(Random.Range(3,5), 0f, 0.3f, 1f, false, -1, true);
		}
		else {
			m_minigameSoundManager.PlayGameplayClipAtIndex(5, 0f, 0.3f, 1f, false, -1, true);			
		}
		// After 8 seconds in total, the camera and light are reset, Vader becomes the current
		// minigame, input is blocked, the screen fades for 2 seconds and the end screen appears
		// once the fade is done.
		yield return new WaitForSeconds(7);
		CamerasController.Instance.SetToInitPos();
		Light directionalLight = FindObjectOfType<Light>();
		directionalLight.intensity = 1;
		GameData.instance.currentMinigame = Minigames.Vader;
		UIController.Instance.PreventMindwaveInput(0, 8);
		UIController.Instance.FadeScreenToColor(Color.black, 2, 0);
		Invoke( "DisplayEndOfGameScreen", 2 );
	}

	void DisplayEndOfGameScreen() {
		MainScreenController.Instance.EndOfGame( Minigames.Dagobah, Minigames.Vader, true, true );
	}
}
