/// <summary>
/// Gathers per-id data for one machine from a ChunkRepository at construction: its two flags, its
/// raycast and the rigidbody of its first part. Scene components are bound later through BindView.
/// IsUnlocked stores the repository's IsLocalPlayer result for the id, and IsEquipped stores its
/// IsAlly result. The mesh renderer, particles and Root stay null until BindView runs.
/// </summary>
internal sealed class WeaponInstance
{
	public IRailgun Definition;

	public UnityEngine.Transform Root;

	private int mWeaponID;

	private bool mThirdPerson;

	private bool mKeepYourEnemyInSight;

	private UnityEngine.MeshRenderer mWeaponMesh;

	private UnityEngine.ParticleSystem mParticles;

	private UnityEngine.Rigidbody mRigidbody;

	private WeaponRaycast mWeaponRaycast;

	/// <summary>
	/// Starts empty, and nothing in this class adds to it.
	/// </summary>
	public System.Collections.Generic.List<IRailgun> Attachments = new System.Collections.Generic.List<IRailgun>();

	public WeaponInstance(int weaponId, ChunkRepository repository)
	{
		this.SetWeaponId(weaponId);
		this.SetUnlocked(repository.IsLocalPlayer(this.GetWeaponId()));
		this.SetEquipped(repository.IsAlly(this.GetWeaponId()));
		this.SetRaycast(repository.GetWeaponRaycast(this.GetWeaponId()));
		System.Collections.Generic.List<ChunkPart> matchingMachinesInfo = repository.GetParts(weaponId);
		// GetParts must return at least one part for this id; the first part's rigidbody is kept
		// as the body.
		this.SetBody(matchingMachinesInfo[0].rigidbody);
	}

	public int GetWeaponId()
	{
		return this.mWeaponID;
	}

	private void SetWeaponId(int value)
	{
		this.mWeaponID = value;
	}

	public bool IsUnlocked()
	{
		return this.mThirdPerson;
	}

	private void SetUnlocked(bool value)
	{
		this.mThirdPerson = value;
	}

	public bool IsEquipped()
	{
		return this.mKeepYourEnemyInSight;
	}

	private void SetEquipped(bool value)
	{
		this.mKeepYourEnemyInSight = value;
	}

	public UnityEngine.MeshRenderer GetMeshRenderer()
	{
		return this.mWeaponMesh;
	}

	private void SetMeshRenderer(UnityEngine.MeshRenderer value)
	{
		this.mWeaponMesh = value;
	}

	public UnityEngine.ParticleSystem GetParticles()
	{
		return this.mParticles;
	}

	private void SetParticles(UnityEngine.ParticleSystem value)
	{
		this.mParticles = value;
	}

	public UnityEngine.Rigidbody GetBody()
	{
		return this.mRigidbody;
	}

	private void SetBody(UnityEngine.Rigidbody value)
	{
		this.mRigidbody = value;
	}

	public WeaponRaycast GetRaycast()
	{
		return this.mWeaponRaycast;
	}

	private void SetRaycast(WeaponRaycast value)
	{
		this.mWeaponRaycast = value;
	}

	public void BindView(UnityEngine.GameObject weaponGO)
	{
		this.Root = weaponGO.GetComponent<UnityEngine.Transform>();
		// GetComponentInChildren also searches the object itself and returns the first match, or
		// null when there is none.
		this.SetMeshRenderer(weaponGO.GetComponentInChildren<UnityEngine.MeshRenderer>());
		this.SetParticles(weaponGO.GetComponentInChildren<UnityEngine.ParticleSystem>());
	}
}
