/*
 * Wraps the ParticleSystem on this object. Like tk2dLayer, it keeps the renderer's sortingOrder
 * pinned to a serialized value. It passes on Stop, Play, Pause and Resume only while the system
 * exists and its GameObject is active. When performanceSwitch is on, Awake may shrink or switch
 * off the effect according to the performance level. The ParticleSystem and Renderer are looked up
 * on first use and then cached.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/tk2dParticleProperty")]
[ExecuteInEditMode]
public class tk2dParticleProperty : MonoBehaviour
{
	private ParticleSystem GetParticleSystem()
	{
		if (this.particleSystem == null)
		{
			this.particleSystem = base.GetComponent<ParticleSystem>();
		}
		return this.particleSystem;
	}

	private void UpdatePerformance()
	{
		if (this.performanceSwitch)
		{
			PerformanceManager.ePerformanceLevel performanceLevel = PerformanceManager.Instance.GetPerformanceLevel();
			// At the Hight level nothing changes. Medium halves maxParticles using integer
			// division, so 7 becomes 3. Any other level deactivates the GameObject.
			if (performanceLevel == PerformanceManager.ePerformanceLevel.Hight)
			{
				return;
			}
			if (performanceLevel == PerformanceManager.ePerformanceLevel.Medium)
			{
				this.SetMaxParticleCount(this.GetMaxParticleCount() / 2);
			}
			else
			{
				this.SetState(false);
			}
		}
	}

	private Renderer CachedRenderer
	{
		get
		{
			if (this._cachedRenderer == null)
			{
				this._cachedRenderer = base.GetComponent<Renderer>();
			}
			return this._cachedRenderer;
		}
	}

	public int SortingOrder
	{
		get
		{
			return this.CachedRenderer.sortingOrder;
		}
		set
		{
			this.UpdateLayer(value);
		}
	}

	private void Awake()
	{
		// This runs before the sort order is captured, so a system switched off here still keeps
		// its renderer's order.
		this.UpdatePerformance();
		this.sortingOrder = this.CachedRenderer.sortingOrder;
		this.CachedRenderer.sortingOrder = this.sortingOrder;
	}

	private void Update()
	{
		if (this.GetState())
		{
			this.UpdateLayer(this.sortingOrder);
		}
	}

	private void UpdateLayer(int sortingOrder)
	{
		if (this.CachedRenderer.sortingOrder != sortingOrder)
		{
			this.sortingOrder = sortingOrder;
			this.CachedRenderer.sortingOrder = sortingOrder;
		}
	}

	public void Stop()
	{
		if (this.GetState())
		{
			this.GetParticleSystem().Stop();
		}
	}

	public void Play()
	{
		if (this.GetState())
		{
			// Advances the system and its children by 0.05 s before playing. Resume does the same
			// without a restart, so a resumed effect jumps forward that far from where it paused.
			this.GetParticleSystem().Simulate(0.05f, true);
			this.GetParticleSystem().Play(true);
		}
	}

	public void Pause()
	{
		if (this.GetState())
		{
			this.GetParticleSystem().Pause();
		}
	}

	public void Resume()
	{
		if (this.GetState())
		{
			this.GetParticleSystem().Simulate(0.05f, true, false);
			this.GetParticleSystem().Play(true);
		}
	}

	public void SetLayer(int sortingOrder)
	{
		this.SortingOrder = sortingOrder;
	}

	public int GetMaxParticleCount()
	{
		if (this.GetParticleSystem() != null)
		{
			return this.GetParticleSystem().maxParticles;
		}
		// Returns 0 when there is no ParticleSystem, and SetMaxParticleCount then does nothing.
		return 0;
	}

	public void SetMaxParticleCount(int particleCount)
	{
		if (this.GetParticleSystem() != null)
		{
			this.GetParticleSystem().maxParticles = particleCount;
		}
	}

	public void SetState(bool stateSwitch)
	{
		this.GetParticleSystem().gameObject.SetActive(stateSwitch);
	}

	private bool GetState()
	{
		// When there is no ParticleSystem this is false, so the playback methods and the per-frame
		// layer sync do nothing.
		return this.GetParticleSystem() != null && this.GetParticleSystem().gameObject.activeSelf;
	}

	private ParticleSystem particleSystem;

	private Renderer _cachedRenderer;

	[SerializeField]
	protected int sortingOrder;

	public bool performanceSwitch;
}
