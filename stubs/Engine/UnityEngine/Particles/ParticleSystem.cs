// Stand-in for UnityEngine.ParticleSystem: keeps its module settings (the modules are structs that write through to the system) and counts the particles it emits and retires with the simulated clock; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Holds only a constant; Unity's curve and random-between-two modes have no counterpart
		/// here.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct Particle
		{
			public Vector3 velocity;
			public float remainingLifetime;
		}

		public struct MainModule
		{
			internal ParticleSystem s;
			public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
			public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
			public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value; }
			public bool prewarm { get => s.prewarm; set => s.prewarm = value; }
		}

		public struct EmissionModule
		{
			internal ParticleSystem s;
			public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
			public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
		}

		public struct ShapeModule
		{
			internal ParticleSystem s;
			public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
			public Vector3 rotation { get => s.shapeRotation; set => s.shapeRotation = value; }
			public float arc { get => s.shapeArc; set => s.shapeArc = value; }
			public float randomDirectionAmount { get => s.shapeRandomDirection; set => s.shapeRandomDirection = value; }
		}

		public struct VelocityOverLifetimeModule
		{
			internal ParticleSystem s;
			public MinMaxCurve z { get => s.velocityZ; set => s.velocityZ = value; }
		}

		public struct RotationOverLifetimeModule
		{
			internal ParticleSystem s;
			public bool enabled { get => s.rotationEnabled; set => s.rotationEnabled = value; }
		}

		public struct SubEmittersModule
		{
			internal ParticleSystem s;

			public ParticleSystem GetSubEmitterSystem(int index) => index < s.subEmitterSystems.Count ? s.subEmitterSystems[index] : null;
		}

		const int maxParticles = 1000;
		const float step = 0.05f;

		/// <summary>
		/// Only simulationSpeed, startLifetime, emission enabled and rate, and velocityZ feed Step.
		/// The other settings are stored and read back but change nothing, so prewarm does not fill
		/// the system on Play as it does in Unity.
		/// </summary>
		float simulationSpeed = 1f;
		MinMaxCurve startLifetime = 5f;
		MinMaxCurve gravityModifier;
		bool prewarm;
		bool emissionEnabled = true;
		MinMaxCurve rateOverTime = 10f;
		Vector3 shapeScale = Vector3.one;
		Vector3 shapeRotation;
		float shapeArc = 360f;
		float shapeRandomDirection;
		MinMaxCurve velocityZ;
		bool rotationEnabled;
		/// <summary>
		/// Sub-emitter systems are only listed; no particle birth or death ever triggers them.
		/// </summary>
		public List<ParticleSystem> subEmitterSystems = new List<ParticleSystem>();

		public uint randomSeed;
		public float time;
		List<Particle> particles = new List<Particle>();
		bool playing;
		bool paused;
		bool emitting;
		float emitDebt;
		float clock;

		public MainModule main => new MainModule { s = this };
		public EmissionModule emission => new EmissionModule { s = this };
		public ShapeModule shape => new ShapeModule { s = this };
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { s = this };
		public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule { s = this };
		public SubEmittersModule subEmitters => new SubEmittersModule { s = this };

		public int particleCount
		{
			get
			{
				Advance();
				return particles.Count;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing && !paused && (emitting || particles.Count > 0);
			}
		}

		void Advance()
		{
			if (playing && !paused)
				Step((Time.time - clock) * simulationSpeed);
			clock = Time.time;
		}

		void Step(float seconds)
		{
			while (seconds > 0f)
			{
				float h = Math.Min(seconds, step);
				seconds -= h;
				time += h;
				for (int i = 0; i < particles.Count; i++)
				{
					var p = particles[i];
					p.remainingLifetime -= h;
					particles[i] = p;
				}
				particles.RemoveAll(p => p.remainingLifetime <= 0f);
				if (emitting && emissionEnabled)
				{
					emitDebt += rateOverTime.constant * h;
					int n = (int)emitDebt;
					emitDebt -= n;
					for (int i = 0; i < n && particles.Count < maxParticles; i++)
						particles.Add(new Particle { remainingLifetime = startLifetime.constant, velocity = new Vector3(0f, 0f, velocityZ.constant) });
				}
			}
		}

		public void Play()
		{
			Advance();
			if (!playing || !emitting)
				time = 0f;
			playing = true;
			emitting = true;
			paused = false;
		}

		public void Pause()
		{
			Advance();
			paused = true;
		}

		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

		/// <summary>
		/// withChildren is ignored: child and sub-emitter systems keep playing, unlike Unity, where
		/// true stops them too.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			Advance();
			emitting = false;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
			{
				particles.Clear();
				playing = false;
			}
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			if (restart)
			{
				particles.Clear();
				time = 0f;
				emitDebt = 0f;
				emitting = true;
			}
			playing = true;
			paused = true;
			Step(t);
			clock = Time.time;
		}

		public int GetParticles(Particle[] buffer)
		{
			Advance();
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}

		public void SetParticles(Particle[] buffer, int size)
		{
			Advance();
			particles = new List<Particle>(buffer[..size]);
		}
	}
}
