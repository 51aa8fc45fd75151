using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene's pooled particle systems, found by the name of their GameObject. A system is free
/// while it is switched off: the callers switch it on where they need it and off when done. When
/// too few are free, copies of the first one of that name are added to the pool.
/// </summary>
public class ParticlesSystemPool : MonoBehaviour
{
	public static ParticlesSystemPool Instance;

	/// <summary>
	/// Hit and skill effects; several of each name, one per target cell.
	/// </summary>
	public List<ParticleSystem> EffectParticles = new List<ParticleSystem>();

	/// <summary>
	/// Cast effects, shown on the caster's or the target's cell.
	/// </summary>
	public List<ParticleSystem> CastParticles = new List<ParticleSystem>();

	/// <summary>
	/// Lasting effects of a skill on a unit, named after the SkillsType.
	/// </summary>
	public List<ParticleSystem> LoopParticles = new List<ParticleSystem>();

	/// <summary>
	/// Free effects of a name kept at hand on each request: callers take one per target cell.
	/// </summary>
	public int FreeEffects = 10;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Every effect of that name, busy or free, in pool order (the first ones are those placed in
	/// the scene); at least FreeEffects of them are free.
	/// </summary>
	public List<ParticleSystem> GetEffectParticleByName(string name)
	{
		List<ParticleSystem> effects = EffectParticles.Where(r => r.gameObject.name == name).ToList();
		if (effects.Count == 0)
		{
			Debug.LogError("ParticlesSystemPool: no effect named " + name);
			return effects;
		}

		int free = effects.Count(r => !r.gameObject.activeInHierarchy);
		for (; free < FreeEffects; free++)
		{
			effects.Add(AddCopy(effects[0], EffectParticles));
		}
		return effects;
	}

	/// <summary>
	/// A free cast effect of that name.
	/// </summary>
	public ParticleSystem GetCastParticleByName(string name)
	{
		return GetFree(CastParticles, name);
	}

	/// <summary>
	/// A free lasting effect of that name.
	/// </summary>
	public ParticleSystem GetLoopParticleByName(string name)
	{
		return GetFree(LoopParticles, name);
	}

	private ParticleSystem GetFree(List<ParticleSystem> pool, string name)
	{
		List<ParticleSystem> same = pool.Where(r => r.gameObject.name == name).ToList();
		if (same.Count == 0)
		{
			Debug.LogError("ParticlesSystemPool: no particle named " + name);
			return null;
		}

		// activeSelf, not activeInHierarchy: a lasting effect left on a unit that was switched off
		// is not free for another unit.
		ParticleSystem free = same.FirstOrDefault(r => !r.gameObject.activeSelf);
		if (free == null)
		{
			free = AddCopy(same[0], pool);
		}
		return free;
	}

	/// <summary>
	/// A switched-off copy of original, under the pool, with the same name.
	/// </summary>
	private ParticleSystem AddCopy(ParticleSystem original, List<ParticleSystem> pool)
	{
		ParticleSystem copy = Instantiate(original, transform);
		copy.gameObject.name = original.gameObject.name;
		copy.gameObject.SetActive(false);
		pool.Add(copy);
		return copy;
	}
}
