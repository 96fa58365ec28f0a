// Stand-in for Unity's ParticleSystem and its modules: settings and a play clock, no particles
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[System.Serializable]
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		[System.Serializable]
		public struct MinMaxGradient
		{
			public Color color;
			public Gradient gradient;
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { color = color }; }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient { gradient = gradient }; }
		}

		public struct MainModule
		{
			readonly ParticleSystem _ps;
			internal MainModule(ParticleSystem ps) { _ps = ps; }
			public MinMaxCurve startDelay { get { return _ps._startDelay; } set { _ps._startDelay = value; } }
			public MinMaxCurve startSize { get { return _ps._startSize; } set { _ps._startSize = value; } }
			public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem _ps;
			internal ShapeModule(ParticleSystem ps) { _ps = ps; }
			public MeshRenderer meshRenderer { get { return _ps._shapeRenderer; } set { _ps._shapeRenderer = value; } }
			public float meshScale { get { return _ps._shapeScale; } set { _ps._shapeScale = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem _ps;
			internal ColorOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
			public MinMaxGradient color { get { return _ps._colorOverLifetime; } set { _ps._colorOverLifetime = value; } }
		}

		[SerializeField] float _duration = 5f;
		[SerializeField] bool _loop = true;
		[SerializeField] bool _playOnAwake = true;
		[SerializeField] MinMaxCurve _startDelay, _startSize = 1f;
		[SerializeField] MinMaxGradient _startColor = Color.white, _colorOverLifetime;
		[SerializeField] MeshRenderer _shapeRenderer;
		[SerializeField] float _shapeScale = 1f;
		int _state; // 0 untouched (plays from the first look if playOnAwake), 1 played, 2 stopped
		float _start;

		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		public bool isPlaying
		{
			get
			{
				// With playOnAwake, the play clock starts at the first read of isPlaying, not when
				// the object wakes as in Unity.
				if (_state == 0) { if (!_playOnAwake) return false; _state = 1; _start = Time.time; }
				// A system that doesn't loop stops playing once delay plus duration passes, while
				// Unity keeps it playing until its last particles die.
				return _state == 1 && gameObject.activeInHierarchy && (_loop || Time.time < _start + _startDelay.constant + _duration);
			}
		}

		public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) { p._state = 1; p._start = Time.time; } }
		public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p._state = 2; }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		[SerializeField] Mesh _mesh;
		public Mesh mesh { get { return _mesh; } set { _mesh = value; } }
	}
}
