/*
 * Builds a physical machine from cube data and applies team colours to shield objects.
 * CreateMachine first assembles the model: an outer object with a child construction object that
 * holds a Rigidbody. It parents the cube objects and painting parents under that child, computes
 * mass, drag and center of mass from the cubes, and stores the resulting mass function in
 * machineContext.StateChanged. It then adds the audio components and the weapon fire-timing setup,
 * but only off the server. CreateMassBalancer produces a mass function for the same rigidbody with
 * a set of cubes subtracted. ApplyTeamColors swaps matching shield materials for cached red or
 * blue clones and recolours particle systems.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.Context;

static class MachineFactory2
{
    /// <summary>
    /// Each source material maps to one team-tinted clone, so later shields reuse it instead of
    /// cloning again. Entries are added here and never removed.
    /// </summary>
    static Dictionary<Material, Material> originalMaterialsRed = new Dictionary<Material, Material>();
    static Dictionary<Material, Material> originalMaterialsBlue = new Dictionary<Material, Material>();
    
	/// <summary>
	/// On a server the machine keeps only its physics setup. Audio components, fire timing,
	/// Targeter and ChildrenById are filled in only when Network.isServer is false.
	/// </summary>
	static void BuildMachine(MonoBehaviourFactory factory, ChunkPart machine, ref MachineContext machineContext)
	{
		if (Network.isServer == false)
		{
			// All audio and fire-timing components go on the GameObject carrying the machine's
			// Rigidbody, which is the construction object.
			GameObject modelGameObjectToAddAudioComponents = machine.rigidbody.gameObject;
			
			factory.Build<MachineMotorAudio>(() => modelGameObjectToAddAudioComponents.AddComponent<MachineMotorAudio>());
			factory.Build<MachineJetAudio>(() => modelGameObjectToAddAudioComponents.AddComponent<MachineJetAudio>());
			factory.Build<MachineHoverBladeAudio>(() => modelGameObjectToAddAudioComponents.AddComponent<MachineHoverBladeAudio>());
			
			BuildWeaponMonobehaviours(modelGameObjectToAddAudioComponents, factory, ref machineContext);
		}
	}
	
	public static ChunkPart CreateMachine(MachineContext machineContext, FasterList<Transform> factTransforms, FasterList<Cube> factCubes, Transform[] constructionPaintingParents
	                                 , Vector3 referencePointForModelPosition, Vector3 machineModelPosition, Quaternion machineRotation, MonoBehaviourFactory factory, ChunkStorage chunkStorage)
	{
		// Assembly has to come first: BuildMachine needs machine.rigidbody, and it finds weapons
		// among the children parented during assembly.
		ChunkPart machine = MachineAssembler.AssembleMachine(machineContext, factTransforms, factCubes, constructionPaintingParents, 
		                                                    referencePointForModelPosition, machineModelPosition, machineRotation, chunkStorage);
		
		BuildMachine(factory, machine, ref machineContext);

		return machine;
	}

    /// <summary>
    /// Only materials using one of five shader names are replaced; all others are left untouched.
    /// Particle systems are recoloured unless they are tagged AlwaysOriginalColor.
    /// </summary>
    public static void ApplyTeamColors(bool redTeam, GameObject theShield)
    {
        MeshRenderer[] rends = theShield.GetComponentsInChildren<MeshRenderer>();
        foreach (var child in rends)
        {
            Material[] mats = child.sharedMaterials;
            // Edits collect in mats and are written back with a single assignment, and only when
            // at least one slot changed.
            bool changedMat = false;
            for (int i = 0; i < child.sharedMaterials.Length; i++)
            {
                if (child.sharedMaterials[i].shader.name == "Reflective Glow"
                    || child.sharedMaterials[i].shader.name == "Reflective Glow Pulse"
                    || child.sharedMaterials[i].shader.name == "Reflective Glow Variety"
                    || child.sharedMaterials[i].shader.name == "VertexLit"
                    || child.sharedMaterials[i].shader.name == "VertexLit + Reflection Glow")
                {
                    changedMat = true;
                    Material replacement;
                    if (redTeam)
                    {
                        // The cache key is the original shared material. A hit reuses the clone
                        // made for an earlier shield, so the same source always gets the same
                        // replacement object.
                        if (!originalMaterialsRed.TryGetValue(child.sharedMaterials[i], out replacement))
                        {
                            replacement = new Material(child.sharedMaterials[i]);
                            // Reflective Glow and VertexLit get a red base colour and a black rim.
                            // Reflective Glow Pulse gets a colour multiplier. The two remaining
                            // shaders get semi-transparent inner and outer colours.
                            if (child.sharedMaterials[i].shader.name == "Reflective Glow" || child.sharedMaterials[i].shader.name == "VertexLit")
                            {
                                replacement.SetColor("_RGBAColour", new Color(0.612f, 0, 0.035f));
                                replacement.SetColor("_RimColor", new Color(0, 0, 0));
                            }
                            else if (child.sharedMaterials[i].shader.name == "Reflective Glow Pulse")
                            {
                                replacement.SetColor("_ColourMultiplier", new Color(0.612f, 0, 0.035f, 1));

                            }
                            else
                            {
                                replacement.SetColor("_InnerCol", new Color(0.506f, 0, 0, 0.435f));
                                replacement.SetColor("_OuterColor", new Color(0.506f, 0, 0, 0.435f));
                            }


                            mats[i] = replacement;
                            // child.sharedMaterials[i] still returns the original here, because
                            // mats is only assigned back after the loop, so the cache key is the
                            // untinted material.
                            originalMaterialsRed.Add(child.sharedMaterials[i], replacement);
                        }
                        else
                        {
                            mats[i] = replacement;
                        }
                    }
                    else
                    {
                        // The blue branch mirrors the red one, with its own cache and blue values.
                        if (!originalMaterialsBlue.TryGetValue(child.sharedMaterials[i], out replacement))
                        {
                            replacement = new Material(child.sharedMaterials[i]);
                            if (child.sharedMaterials[i].shader.name == "Reflective Glow" || child.sharedMaterials[i].shader.name == "VertexLit")
                            {
                                replacement.SetColor("_RGBAColour", new Color(0, 0.431f, 1));
                                replacement.SetColor("_RimColor", new Color(0, 0, 0));
                            }
                            else if (child.sharedMaterials[i].shader.name == "Reflective Glow Pulse")
                            {
                                replacement.SetColor("_ColourMultiplier", new Color(0, 0.431f, 1, 1));
                            }
                            else
                            {
                                replacement.SetColor("_InnerCol", new Color(0, 0.376f, 1, 0.49f));
                                replacement.SetColor("_OuterColor", new Color(0, 0.376f, 1, 0.49f));
                            }



                            mats[i] = replacement;
                            originalMaterialsBlue.Add(child.sharedMaterials[i], replacement);
                        }
                        else
                        {
                            mats[i] = replacement;
                        }
                    }
                }
            
            
            }
            if (changedMat)
            {
                // The write-back happens once per renderer, after every slot has been checked.
                child.sharedMaterials = mats;
            }
        }
        ParticleSystem[] godParticles = theShield.GetComponentsInChildren<ParticleSystem>(); 
        foreach (ParticleSystem psys in godParticles)
        {
            if (psys.tag != "AlwaysOriginalColor")
            {
                if (redTeam)
                {
                    // Only the start colour changes; particles already emitted keep their old
                    // colour.
                    psys.startColor = new Color(1, 0.01f, 0.05f); ;
                }
                else
                {
                    psys.startColor = new Color(0, 0.431f, 1); ;
                } 
            }
        }
    }

	/// <summary>
	/// One FireTimingMonoBehaviour is shared by all weapons on the machine. Its timing object is
	/// chosen from the type of the first weapon found, so every other weapon uses that same object.
	/// If the first weapon is none of the three listed types, fireTiming is not assigned here.
	/// </summary>
	static void BuildWeaponMonobehaviours(GameObject gameObject, MonoBehaviourFactory factory, ref MachineContext machineContext)
	{
		BaseWeapon[] weaponMonobehaviours = gameObject.GetComponentsInChildren<BaseWeapon>();
		
		if (weaponMonobehaviours.Length > 0)
		{
		    FireTimingMonoBehaviour fireTimingMonoBehaviour = factory.Build<FireTimingMonoBehaviour>(() => gameObject.AddComponent<FireTimingMonoBehaviour>());

            if (weaponMonobehaviours[0] is InstantProjectileWeapon)
            {
                fireTimingMonoBehaviour.fireTiming = new TargetPicker(fireTimingMonoBehaviour.gameObject);
            }
            else if (weaponMonobehaviours[0] is PlasmaCannon)
            {
                fireTimingMonoBehaviour.fireTiming = new ComboDecayTracker();
            }
            else if (weaponMonobehaviours[0] is RailGun)
            {
                fireTimingMonoBehaviour.fireTiming = new WeaponCharger(fireTimingMonoBehaviour);
            }

		    foreach (var weaponMono in weaponMonobehaviours)
		    {
                // Every weapon view's Holder references the same fireTiming instance, and
                // machineContext.Targeter references it too.
                weaponMono.GetWeaponView().Holder = fireTimingMonoBehaviour.fireTiming;
		    }

            machineContext.Targeter = fireTimingMonoBehaviour.fireTiming;
		}

		// A new dictionary is created even when there are no weapons, so ChildrenById ends up
		// empty rather than left as it was.
		machineContext.ChildrenById = new Dictionary<uint, IWeaponTargetFilter>();
		foreach (Cube cube in machineContext.Parts)
		{
			WeaponCategory category = cube.GetData().weaponCategory;
			if (category != WeaponCategory.NotAWeapon)
			{
				WeaponInfo stats = machineContext.Setup.GetObjectAtIndex(cube.Position).GetComponent<BaseWeapon>().WeaponStats;
				// Keyed by the cube's grid key, so a later cube with the same key overwrites the
				// earlier filter.
				machineContext.ChildrenById[cube.Position.GridKey()] = SpawnLocator.Filter(category, stats);
			}
		}
	}
}

static class MachineAssembler
{
	/// <summary>
	/// Always builds with useGravity and isKinematic both true.
	/// </summary>
	public static ChunkPart AssembleMachine(MachineContext machineContext,
	                                          FasterList<Transform> factTransforms,
	                                          FasterList<Cube> factCubes, 
	                                          Transform[] constructionPaintingParents,
	                                 Vector3    referencePointForModelPosition,
       													 Vector3 	machineModelPosition,
        													Quaternion    machineRotation, ChunkStorage chunkStorage)
	{
		return BuildMachineData(machineContext, factTransforms, factCubes, constructionPaintingParents, referencePointForModelPosition, 
		                        machineModelPosition, machineRotation, true, true, chunkStorage);
	}
	
	static ChunkPart BuildMachineData(MachineContext machineContext, FasterList<Transform> factTransforms, FasterList<Cube> factCubes, Transform[] cubesPaintingParents,
	                                Vector3    referencePointForModelPosition,
       										Vector3 	machineModelPosition,
	                                Quaternion    machineRotation, bool useGravity, bool isKinematic, ChunkStorage chunkStorage)
	{
		// This is the outer model object. The construction object created next becomes its child,
		// so placing this object places the whole machine.
		var modelGameObject = new GameObject(StringDecoder.GetString(-62462127));

		ChunkPart robot = BuildMachineModelData(machineContext, factTransforms, factCubes, cubesPaintingParents, useGravity, isKinematic, chunkStorage, modelGameObject.transform);

		// Despite its name, this is the unrotated offset from the reference point to the model
		// position. The next line rotates that offset about the reference point.
		Vector3 referencePointAfterRotation = machineModelPosition - referencePointForModelPosition;
		Vector3 referencePointPositionAfterRotation = referencePointForModelPosition + machineRotation * referencePointAfterRotation;

		// This reduces to machineModelPosition minus the rotated offset. For example, reference
		// (0,0,0), model position (1,0,0) and 90° about Y give q·(1,0,0) = (0,0,-1), so the
		// position is (1,0,1).
		modelGameObject.transform.position = referencePointForModelPosition + machineModelPosition - referencePointPositionAfterRotation;
		// The rotation is composed onto the existing one, which is identity for a freshly created
		// GameObject.
		modelGameObject.transform.rotation = machineRotation * modelGameObject.transform.rotation;
		
		return robot;
	}
	
	static ChunkPart BuildMachineModelData(MachineContext machineContext, FasterList<Transform> factTransforms, FasterList<Cube> factCubes, Transform[] cubesPaintingParents, bool useGravity, bool isKinematic, ChunkStorage chunkStorage, Transform constructionParent)
	{
		var constructionGameObject = new GameObject(StringDecoder.GetString(-62462081));
		Transform constructionParentTransform = constructionGameObject.transform;
		// Parenting under the model transform makes the construction object, and everything later
		// attached to it, follow the model's position and rotation.
		constructionParentTransform.parent = constructionParent;

		return BuildMachineModelData(machineContext, factTransforms, factCubes, cubesPaintingParents, useGravity, isKinematic, constructionGameObject, chunkStorage);
	}
	
	static ChunkPart BuildMachineModelData(MachineContext machineContext, FasterList<Transform> factTransforms, FasterList<Cube> factCubes, 
	                                     Transform[] cubesPaintingParents, bool useGravity, bool isKinematic, GameObject constructionGameObject, ChunkStorage chunkStorage)
	{
	    var machine = new ChunkPart(factTransforms, constructionGameObject);
		
		// This Rigidbody is the one BuildMachine and the mass functions later work on.
		machine.rigidbody = constructionGameObject.AddComponent<Rigidbody>();

		// Starts with a unit inertia tensor, identity tensor rotation and a zero center of mass,
		// before any cube is attached. ConstructMachine then sets the real center of mass.
		machine.rigidbody.inertiaTensor = Vector3.one;
		machine.rigidbody.inertiaTensorRotation = Quaternion.identity;
		machine.rigidbody.useGravity = useGravity;
		machine.rigidbody.isKinematic = isKinematic;
		machine.rigidbody.centerOfMass = Vector3.zero;
		machine.rigidbody.inertiaTensor = Vector3.one;
		machine.rigidbody.inertiaTensorRotation = Quaternion.identity;
		
		constructionGameObject.AddComponent<InactiveTerrainDetector>();
		constructionGameObject.AddComponent<ChunkMeshUpdater>();
		
		ConstructMachine(machineContext, machine.rigidbody, factCubes, cubesPaintingParents, chunkStorage);

		return machine;
	}

	/// <summary>
	/// Used when cubes are removed. It returns a function built from the rigidbody's current values
	/// minus those cubes, and that function has already been applied once without moving the body.
	/// </summary>
	public static Action<bool, bool> CreateMassBalancer(Rigidbody rgb, FasterList<Cube> cubes, int remainingCubeCount, int previousCubeCount)
	{
	    var massReducer = CreateMassReducer(rgb, cubes, remainingCubeCount, previousCubeCount);
        
        return massReducer;
	}
	
	static void ConstructMachine(MachineContext machineContext, Rigidbody rigidbody, FasterList<Cube> cubes, Transform[] cubesPaintingParents, ChunkStorage chunkStorage)
	{
		// Computed from cube masses and grid positions, not transforms, so it can run before
		// parenting. Creating it also applies it once with the position reset and no end-of-frame
		// pass.
		Action<bool, bool> massReducer = CreateMassFunctionOnlyWhenTheMachineIsNotKinematic(rigidbody, cubes);
		
		ParentCubesModelsToConstructionHandler(rigidbody.transform, cubes, chunkStorage);
		ParentConstructionPaintingsToConstructionHandler(rigidbody.transform, cubesPaintingParents);

		// This second application resets the position again and also queues the end-of-frame
		// re-application of the center of mass.
		massReducer(true, true);
		
		// Stored so later state changes can reapply the same totals with other flag values.
		machineContext.StateChanged = massReducer;
	}
	
	/// <summary>
	/// Center of mass is the mass-weighted average of the cubes' world-space grid positions. For
	/// example, two cubes of mass 1 at (0,0,0) and (2,0,0) give (1,0,0). Drag and angular drag are
	/// passed on as sums and averaged later.
	/// </summary>
	static Action<bool, bool> CreateMassFunctionOnlyWhenTheMachineIsNotKinematic(Rigidbody rigidbody, FasterList<Cube> cubes)
	{
		float totalMass = 0;
		float totalDrag = 0;
		float totalAngularDrag = 0;
		Vector3 totalCenterOfMassWeightMovement = Vector3.zero;
		
		for (int i = 0; i < cubes.Count; i++)
		{
			var cube = cubes[i];
			
			totalMass += cube.Mass;
			totalDrag += cube.Drag;
			totalAngularDrag += cube.AngularDrag;
			totalCenterOfMassWeightMovement += CubeGeometry.ByteGridToWorld(cube.Position) * cube.Mass;
		}
		
		totalCenterOfMassWeightMovement /= totalMass;
		
		// The closure captures the totals computed here, so every later call reapplies the machine
		// as it was at build time.
		var massFunction = new Action<bool, bool>((movePos, mapToComKinematics)=> 
		                                          					ApplyMassMovementCoreFunction(rigidbody, cubes.Count, totalDrag, totalAngularDrag, totalMass, totalCenterOfMassWeightMovement, movePos, mapToComKinematics));
		
		massFunction(true, false);
		return massFunction;
	}
	
	/// <summary>
	/// Rebuilds summed drag from the rigidbody's averaged drag times previousCubeCount, then
	/// subtracts each removed cube. For example, drag 0.5 over 10 cubes sums to 5. Removing one
	/// cube with drag 0.5 leaves 4.5, which over remainingCubeCount 9 averages back to 0.5.
	/// </summary>
	static Action<bool, bool> CreateMassReducer(Rigidbody rigidbody, FasterList<Cube> cubes, int remainingCubeCount, int previousCubeCount)
	{
		int physicalCubeCount = remainingCubeCount;
		float currentDrag = rigidbody.drag * previousCubeCount;
		float currentAngularDrag = rigidbody.angularDrag * previousCubeCount;
		float currentMass = rigidbody.mass;
		// Multiplying by mass turns the current center of mass back into a weighted sum, so
		// removed cubes can be subtracted from it.
		Vector3 currentCenterOfMassWeightMovement = rigidbody.centerOfMass * currentMass;
		
		for (int i = 0; i < cubes.Count; i++)
		{
			var cube = cubes[i];
			
			currentMass -= cube.Mass;
			currentDrag -= cube.Drag;
			currentAngularDrag -= cube.AngularDrag;
			currentCenterOfMassWeightMovement -= CubeGeometry.ByteGridToWorld(cube.Position) * cube.Mass;
		}
		
		// Dividing by the remaining mass turns the weighted sum back into a center of mass.
		currentCenterOfMassWeightMovement /= currentMass;
		
		var massFunction = new Action<bool, bool>((movePos, mapToComKinematic) =>
		                                 					ApplyMassMovementCoreFunction(rigidbody, physicalCubeCount, currentDrag, currentAngularDrag, currentMass, currentCenterOfMassWeightMovement, movePos, mapToComKinematic));
		
		massFunction(false, false);
		return massFunction;
	}
	
	static void ApplyMassMovementCoreFunction(Rigidbody rigidbody, int physicalCubeCount, float drag, float angularDrag, float totalMass, Vector3 centerOfMassWeightMovement, bool movePositionToZero, bool mapToCenterOfMassWhenKinematic)
	{
		// A total mass of zero or less is replaced by 1, so the rigidbody always receives a
		// positive mass.
		rigidbody.mass = totalMass <= 0 ? 1 : totalMass;

		if (movePositionToZero)
		{
			// The body is moved to the world origin before the center of mass is set.
			rigidbody.transform.position = Vector3.zero;
			rigidbody.centerOfMass = centerOfMassWeightMovement;
			// The end-of-frame pass writes the same center of mass again after the current frame.
			if (mapToCenterOfMassWhenKinematic) TaskRunner.Instance.Run(MapCenterOfMassWhenKinematic(rigidbody, centerOfMassWeightMovement));
		}
		else
		{
			rigidbody.centerOfMass = centerOfMassWeightMovement;
			if (mapToCenterOfMassWhenKinematic) TaskRunner.Instance.Run(MapCenterOfMassWhenKinematic(rigidbody, centerOfMassWeightMovement));
		}
		
		// Sums become per-cube averages. For example, total drag 3 over 6 cubes gives 0.5.
		var cubeCountReciprocal = 1f / physicalCubeCount;

		rigidbody.drag = drag * cubeCountReciprocal;
		rigidbody.angularDrag = angularDrag * cubeCountReciprocal;
	}
	
	static System.Collections.IEnumerator MapCenterOfMassWhenKinematic(Rigidbody rigidbody, Vector3 centerOfMass)
	{
		// Waits for the end of the frame, then sets the center of mass only if the rigidbody has
		// not been destroyed in the meantime.
		yield return new WaitForEndOfFrame();

		if (rigidbody != null)
		{
			rigidbody.centerOfMass = centerOfMass;
		}
	}

	/// <summary>
	/// Re-parents painting parents under the handler, reactivates them and resets their local
	/// rotation. The inertia tensor and its rotation are saved first and restored afterwards, so
	/// this reparenting leaves them as they were.
	/// </summary>
	public static void ReattachParts(Transform constructionHandler, Transform[] cubesPaintingParent)
	{
		var numberOfChildren = cubesPaintingParent.Length;
		var rigidBody = constructionHandler.rigidbody;

		var inertiaTensor = rigidBody.inertiaTensor;
		var inertiaTensorRotation = rigidBody.inertiaTensorRotation;

		for (int i = 0; i < numberOfChildren; i++)
		{
			var child = cubesPaintingParent[i];
			if (child.parent != constructionHandler)
				child.parent = constructionHandler;

			var childGameObject = child.gameObject;
			
			childGameObject.SetActive(true);

			child.localRotation = Quaternion.identity;
			// The child's current world position becomes its new local position relative to the
			// handler.
			child.localPosition = child.position;
		}

		rigidBody.inertiaTensor = inertiaTensor;
		rigidBody.inertiaTensorRotation = inertiaTensorRotation;
	}

	static void ParentCubesModelsToConstructionHandler(Transform constructionHandlerTransform, FasterList<Cube> cubes, ChunkStorage chunkStorage)
	{
		int cubeCount = cubes.Count;
		
		// Walks the list from last to first. Mirrored cubes and non-Chassis cubes are parented
		// under the handler, and non-mirrored Chassis cubes have their objects destroyed.
		for (int i = cubeCount - 1; i >= 0; i--)
		{
			var cube = cubes[i];

			var cubeObject = chunkStorage.GetObjectAtIndex(cube.Position);
			
			if (cube.IsMirrored)
			{
				cubeObject.transform.parent = constructionHandlerTransform;
			}
			else if (IsNotGun(cube) == false)
			{
				cubeObject.transform.parent = constructionHandlerTransform;
			}
			else
			{
				UnityEngine.Object.Destroy(cubeObject);
			}
		}
	}

	static bool IsNotGun(Cube cube)
	{
		// Returns true exactly when the cube's category is Chassis.
		return cube.GetData().category == CubeCategory.Chassis;
	}

	static void ParentConstructionPaintingsToConstructionHandler(Transform constructionHandlerTransform, Transform[] cubesPaintingParents)
	{
		// A null array is allowed and simply skipped; an empty array does nothing either.
		if (cubesPaintingParents == null)
		{
			return;
		}
		
		int paintingPartCount = cubesPaintingParents.Length;
		
		for (int i = 0; i < paintingPartCount; i++)
		{
			cubesPaintingParents[i].parent = constructionHandlerTransform;
		}
	}
}
