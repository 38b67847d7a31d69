/*
 * Groups a waterfall's particle systems into splash, river and drip sets, each assigned in the
 * inspector, and offers paired play and stop methods that other scripts call to start or halt
 * emission of one set at a time. No state is kept beyond the assigned references, and
 * stopAllParticles halts every set in one call.
 */
using UnityEngine;

/// <summary>
/// Dagobah particle handler.
/// Call appropraite functions to enable and disable particle effect emitters
/// </summary>
public class DagobahParticleHandler : MonoBehaviour {

	/// <summary>
	/// An empty array makes its play and stop methods do nothing, while an unassigned array throws
	/// when its Length is read.
	/// </summary>
	public ParticleSystem[] splashUpParticles;
	/// <summary>
	/// A single system rather than an array, so its two methods call it directly without a loop.
	/// </summary>
	public ParticleSystem splashDownParticles;
	public ParticleSystem[] streamParticles;
	public ParticleSystem[] streamMidParticles;
	public ParticleSystem[] streamEndParticles;
	public ParticleSystem[] dripParticles;
	



	#region SPLASH
	public void playUpSplashParticles() {
		for (int i = 0; i < splashUpParticles.Length; i++) {
			splashUpParticles [i].Play ();
		}
	}

	public void stopUpSplashParticles() {
		for (int i = 0; i < splashUpParticles.Length; i++) {
			splashUpParticles [i].Stop ();
		}
	}

	public void playDownSplashParticles() {
		splashDownParticles.Play ();
	}
	
	public void stopDownSplashParticles() {
		splashDownParticles.Stop ();
	}
	#endregion





	#region RIVER
	public void playStreamParticles() {
		for (int i = 0; i < streamParticles.Length; i++) {
			streamParticles [i].Play ();
		}
	}
	
	public void stopStreamParticles() {
		for (int i = 0; i < streamParticles.Length; i++) {
			streamParticles [i].Stop ();
		}
	}

	public void playMidStreamParticles() {
		for (int i = 0; i < streamMidParticles.Length; i++) {
			streamMidParticles [i].Play ();
		}
	}
	
	public void stopMidStreamParticles() {
		for (int i = 0; i < streamMidParticles.Length; i++) {
			streamMidParticles [i].Stop ();
		}
	}

	public void playEndStreamParticles() {
		for (int i = 0; i < streamEndParticles.Length; i++) {
			streamEndParticles [i].Play ();
		}
	}
	public void stopEndStreamParticles() {
		for (int i = 0; i < streamEndParticles.Length; i++) {
			streamEndParticles [i].Stop ();
		}
	}
	#endregion





	#region DRIP
	public void playDripParticles() {
		for (int i = 0; i < dripParticles.Length; i++) {
			dripParticles [i].Play ();
		}
	}

	public void stopDripParticles() {
		for (int i = 0; i < dripParticles.Length; i++) {
			dripParticles [i].Stop ();
		}
	}
	#endregion






	// stopAllParticles will stop all particles from emitting
	public void stopAllParticles () {
		// Stops the river sets first, then drips, then both splash sets; an unassigned reference
		// throws partway, leaving the later sets emitting.
		stopStreamParticles ();
		stopMidStreamParticles ();
		stopEndStreamParticles ();
		stopDripParticles ();
		stopDownSplashParticles ();
		stopUpSplashParticles ();
	}

} // water fall particles
