/*
 * Wraps a uint cube ID so it can be compared with other IDs or with raw uints. A uint converts to
 * it implicitly; converting back to uint must be explicit.
 */
using System;

public struct CubeTypeID
{
	public uint cubeID;
	public CubeTypeID(uint id) {
		cubeID = id;
	}

	public static uint StandardCubeID = 2295832800;
	public static uint DrivingSeatCubeID = 3186524732;
	public static uint HeliumCubeID = 3425997036;

	public override int GetHashCode() {
		// The cast wraps large IDs to negative values: 3186524732 hashes as -1108442564.
		return (int)cubeID;
	}

	public override string ToString() {
		return cubeID.ToString();
	}

	public override bool Equals(object obj) {
		return base.Equals(obj);
	}
	
	
	public static bool operator ==(CubeTypeID a, CubeTypeID b) {
		return a.cubeID == b.cubeID;
	}
	
	public static bool operator ==(CubeTypeID a, uint b) {
		return a.cubeID == b;
	}
	
	public static bool operator !=(CubeTypeID a, CubeTypeID b) {
		return !(a.cubeID == b.cubeID);
	}
	public static bool operator !=(CubeTypeID a, uint b) {
		return !(a.cubeID == b);
	}

	public static implicit operator CubeTypeID(uint id){
		return new CubeTypeID(id);
	}
	
	public static explicit operator uint(CubeTypeID id){
		return id.cubeID;
	}

}
