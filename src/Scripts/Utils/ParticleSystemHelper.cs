/*
 * Exposes single-value setters for particle system settings so they can be wired to events; the
 * target defaults to the ParticleSystem on the same object.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class ParticleSystemHelper : MonoBehaviour
	{
		[SerializeField ]
		private ParticleSystem particleSystem;

		private void Awake ()
		{
			if (this.particleSystem == null)
				this.particleSystem = GetComponent<ParticleSystem> ();
		}

		public void SetColor(Color targetColor)
		{
			// Module structs are handles into the particle system, so setting a property on this
			// local copy changes the system without reassigning the module.
			ParticleSystem.MainModule mm = this.particleSystem.main;
			mm.startColor = targetColor;
		}

		public void SetSimulationSpeed(float targetValue)
		{
			ParticleSystem.MainModule mm = this.particleSystem.main;
			mm.simulationSpeed = targetValue;
		}

		public void SetShapeScale(float targetValue)
		{
			ParticleSystem.ShapeModule sm = this.particleSystem.shape;
			sm.scale = new Vector3 (targetValue, targetValue, targetValue);
		}

		public void SetEmissionRate(float targetValue)
		{
			ParticleSystem.EmissionModule em = this.particleSystem.emission;
			em.rateOverTime = targetValue;
		}

		public void SetSpriteSheetFrame (int targetValue)
		{
			ParticleSystem.TextureSheetAnimationModule tsam = this.particleSystem.textureSheetAnimation;
			// MinMaxCurve is a plain value, so it has to be written back. Setting min and max to
			// the same number fixes the start frame whether the curve is in constant mode or
			// random-between-constants mode.
			ParticleSystem.MinMaxCurve mmc = tsam.startFrame;
			mmc.constantMax = targetValue;
			mmc.constantMin = targetValue;
			tsam.startFrame = mmc;
		}
	}
}
