/*
 * Stores a Vector3 as three integers produced by ObscuredFloat.Encrypt under a static key, so the
 * plain value never sits in the struct's fields, and converts to and from Vector3 implicitly so
 * callers can use it like one. Every read goes through InternalDecrypt or DecryptComponent, which
 * use the key the instance was last encrypted with. Every whole-value write encrypts with the
 * current static key; a single component's write uses the instance's key, as its read does.
 * While ObscuredCheatingDetector is running, a plain copy is kept in fakeValue next to the
 * encrypted one, and reads compare the two and report any mismatch to the detector.
 * SetNewCryptoKey changes the key for new encryptions only; existing instances keep their old key
 * until ApplyNewCryptoKey or GetEncrypted re-encrypts them.
 */
using System;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Encrypted Vector3 wrapper. Can be used as a drop-in replacement for Unity's vector in most cases.
	/// 
	/// Warning!
	/// You can't pass instance of this class as ref or out parameter!
	/// </summary>
	[Serializable]
	public struct ObscuredVector3
	{
		#region encryption stuff
		/// <summary>
		/// Holds the three encrypted components, and Sequential layout keeps EncryptedX, EncryptedY
		/// and EncryptedZ in that order in memory. The casts to and from Vector3 copy each
		/// component as a number, converting between int and float, and do no encryption of their
		/// own.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RawEncryptedVector3
		{
			internal int EncryptedX;
			internal int EncryptedY;
			internal int EncryptedZ;

			private RawEncryptedVector3(float x, float y, float z)
			{
				this.EncryptedX = (int)x;
				this.EncryptedY = (int)y;
				this.EncryptedZ = (int)z;
			}

			public static explicit operator Vector3(RawEncryptedVector3 value)
			{
				return new Vector3(value.EncryptedX, value.EncryptedY, value.EncryptedZ);
			}

			public static explicit operator RawEncryptedVector3(Vector3 value)
			{
				return new RawEncryptedVector3(value.x, value.y, value.z);
			}
		}

		/// <summary>
		/// Shared key for every new encryption; Encrypt and Decrypt also fall back to it when they
		/// are given a key of 0.
		/// </summary>
		private static int cryptoKey = 120207;

		/// <summary>
		/// The key this instance's hiddenValue was encrypted with. It differs from cryptoKey after
		/// SetNewCryptoKey until ApplyNewCryptoKey runs, and reads decrypt with it in that window.
		/// </summary>
		private int currentCryptoKey;

        /// <summary>
        /// Zero vector used both as the default value and as the marker for "no plain copy
        /// recorded"; the tamper checks are skipped while fakeValue equals it.
        /// </summary>
        private static readonly Vector3 initialFakeValue = Vector3.zero;

		private RawEncryptedVector3 hiddenValue;

		/// <summary>
		/// Plain copy of the value, written only while the detector is running; reads compare the
		/// decrypted value against it.
		/// </summary>
		private Vector3 fakeValue;

		/// <summary>
		/// False for a default-constructed struct whose fields are all zero; InternalDecrypt then
		/// encrypts Vector3.zero under the current key before it decrypts.
		/// </summary>
		private bool inited;

		// creates instance of encrypted Vector3 on the base of original one
		private ObscuredVector3(RawEncryptedVector3 value)
		{
			// Records the key that produced value, so later reads decrypt with the matching key
			// even after the static key changes.
			currentCryptoKey = ObscuredVector3.cryptoKey;
			hiddenValue = value;

            // fakeValue starts at the marker value, so no tamper check runs until a caller stores
            // a plain copy.
            fakeValue = ObscuredVector3.initialFakeValue;
			inited = true;
		}

		/// <summary>
		/// Sets new crypto key for all <see cref="ObscuredVector3"/> variables.
		/// Don't forget to apply instances of encrypted variables.
		/// </summary>
		/// <param name="newKey"></param>
		public static void SetNewCryptoKey(int newKey) 
		{ 
			// Only the static key changes here; existing instances still decrypt with their own
			// currentCryptoKey.
			ObscuredVector3.cryptoKey = newKey; 
		}

		/// <summary>
		/// Forces actual encryption of variables with new crypto key.
		/// Do this for the variables you want encrypt with new key immediately after <see cref="ObscuredVector3"/>.<see cref="ObscuredVector3.SetNewCryptoKey"/> call.
		/// </summary>
		public void ApplyNewCryptoKey()
		{
			// InternalDecrypt picks the old per-instance key when the keys differ, and the result
			// is re-encrypted with the new static key; the guard makes repeated calls do nothing.
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = Encrypt(InternalDecrypt(), ObscuredVector3.cryptoKey);
				currentCryptoKey = ObscuredVector3.cryptoKey;
			}
		}

		/// <summary>
		/// Encrypts Vector3 with a key
		/// </summary>
		/// <param name="value">Vector3 to encrypt</param>
		/// <returns>Encrypted Vector3</returns>
		public static RawEncryptedVector3 Encrypt(Vector3 value)
		{
			return Encrypt(value, 0);
		}

		/// <summary>
		/// Encrypts Vector3 with a key
		/// </summary>
		/// <param name="value">Vector3 to encrypt</param>
		/// <param name="key">Encryption key</param>
		/// <returns>Encrypted Vector3</returns>
		public static RawEncryptedVector3 Encrypt(Vector3 value, int key)
		{
			// A key of 0 means "use the shared key", so Encrypt(v) and Encrypt(v, 0) give the same
			// result; each component is encrypted on its own by ObscuredFloat with that key.
			if (key == 0)
				key = ObscuredVector3.cryptoKey;

			RawEncryptedVector3 encryptedVector3;
			encryptedVector3.EncryptedX = ObscuredFloat.Encrypt(value.x, key);
			encryptedVector3.EncryptedY = ObscuredFloat.Encrypt(value.y, key);
			encryptedVector3.EncryptedZ = ObscuredFloat.Encrypt(value.z, key);

			return encryptedVector3;
		}

		/// <summary>
		/// Decrypts Vector3 with a key
		/// </summary>
		/// <param name="value">Vector3 to decrypt</param>
		/// <returns>Decrypted Vector3 value</returns>
		public static Vector3 Decrypt(RawEncryptedVector3 value)
		{
			return Decrypt(value, 0);
		}

		/// <summary>
		/// Decrypts Vector3 with a key
		/// </summary>
		/// <param name="value">Vector3 to decrypt</param>
		/// <param name="key">Encryption key</param>
		/// <returns>Decrypted Vector3 value</returns>
		public static Vector3 Decrypt(RawEncryptedVector3 value, int key)
		{
			// Same key-0 fallback as Encrypt, so a raw value from Encrypt(v) decrypts with
			// Decrypt(raw) as long as the static key has not changed in between.
			if (key == 0)
				key = ObscuredVector3.cryptoKey;

			Vector3 decryptedVector3;
			decryptedVector3.x = ObscuredFloat.Decrypt(value.EncryptedX, key);
			decryptedVector3.y = ObscuredFloat.Decrypt(value.EncryptedY, key);
			decryptedVector3.z = ObscuredFloat.Decrypt(value.EncryptedZ, key);

			return decryptedVector3;
		}

        /// <summary>
        /// Returns encrypted value for serialization purposes (Unity, PlayerPrefs, Xml, etc)
        /// Do not use SetEncrypted(GetEncrypted()) to assign values!
        /// </summary>
        /// <returns>Encrypted Vector3</returns>
        public RawEncryptedVector3 GetEncrypted()
        {
            // Re-encrypts under the current static key first, so the returned raw value pairs with
            // cryptoKey and can later be decrypted with Decrypt(raw).
            this.ApplyNewCryptoKey();
            return hiddenValue;
        }

        /// <summary>
        /// Assigns encrypted value. Does not handle decryption!
        /// For deserialization purposes only. Do not use SetEncrypted(GetEncrypted()) to assign values!
        /// </summary>
        public void SetEncrypted(RawEncryptedVector3 encrypted)
        {
            // Stores the raw value unchanged and leaves currentCryptoKey as it is, so it is
            // decrypted with whatever key this instance last used (an uninitialised instance
            // takes the current static key); the plain copy is refreshed from it only while the
            // detector runs.
            hiddenValue = encrypted;
            if (!inited)
            {
                currentCryptoKey = ObscuredVector3.cryptoKey;
                inited = true;
            }
            if (ObscuredCheatingDetector.ExistsAndIsRunning)
                fakeValue = this.InternalDecrypt();
        }

		// gets actual value of hidden original value
		private Vector3 InternalDecrypt()
		{
			// A default(ObscuredVector3) reaches this with inited false; initialising it here
			// makes it read back as Vector3.zero.
			if (!inited)
			{
				currentCryptoKey = ObscuredVector3.cryptoKey;
				hiddenValue = Encrypt(ObscuredVector3.initialFakeValue, ObscuredVector3.cryptoKey);

                fakeValue = ObscuredVector3.initialFakeValue;
                inited = true;
			}

			// Uses the per-instance key when it differs from the static one, which is the window
			// between SetNewCryptoKey and ApplyNewCryptoKey.
			int localCryptoKey = ObscuredVector3.cryptoKey;
			if (currentCryptoKey != ObscuredVector3.cryptoKey) 
				localCryptoKey = currentCryptoKey;

			Vector3 decrypted = new Vector3(ObscuredFloat.Decrypt(hiddenValue.EncryptedX, localCryptoKey), ObscuredFloat.Decrypt(hiddenValue.EncryptedY, localCryptoKey), ObscuredFloat.Decrypt(hiddenValue.EncryptedZ, localCryptoKey));

            // The check runs only while the detector is active and a plain copy is recorded
            // (fakeValue not zero); a component that is off by vector3Epsilon or more counts as
            // tampering.
            if (ObscuredCheatingDetector.ExistsAndIsRunning && !fakeValue.Equals(Vector3.zero) && !InternalCompare(decrypted, fakeValue))
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

			return decrypted;
		}

        /// <summary>
        /// True only if every component differs by less than the detector's vector3Epsilon; for
        /// example, with epsilon 0.1, (1,2,3) against (1.05,2,3) is a match. It reads the detector
        /// Instance, so it is called only after ExistsAndIsRunning has been checked.
        /// </summary>
        private bool InternalCompare(Vector3 first, Vector3 second)
        {
            var epsilon = ObscuredCheatingDetector.Instance.vector3Epsilon;

            return Math.Abs(first.x - second.x) < epsilon &&
                Math.Abs(first.y - second.y) < epsilon &&
                Math.Abs(first.z - second.z) < epsilon;
        }

        // decrypts a single component with the key it was encrypted with
        private float DecryptComponent(int encrypted)
        {
            int localCryptoKey = ObscuredVector3.cryptoKey;
            if (currentCryptoKey != ObscuredVector3.cryptoKey)
                localCryptoKey = currentCryptoKey;

            float decrypted = ObscuredFloat.Decrypt(encrypted, localCryptoKey);
            return decrypted;
        }

        // encrypts a single component with the key this instance was last encrypted with
        private int EncryptComponent(float value)
        {
            // Uses the same key as DecryptComponent, so the component reads back correctly.
            int localCryptoKey = ObscuredVector3.cryptoKey;
            if (currentCryptoKey != ObscuredVector3.cryptoKey)
                localCryptoKey = currentCryptoKey;

            int encrypted = ObscuredFloat.Encrypt(value, localCryptoKey);
            return encrypted;
        }

		// gets actual decrypted x value
		public float x
		{
			get
			{
                float decrypted = DecryptComponent(this.hiddenValue.EncryptedX);

                // Reports tampering when the detector runs, a plain copy exists, and this
                // component differs from that copy by more than vector3Epsilon.
                if (ObscuredCheatingDetector.ExistsAndIsRunning && !fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - fakeValue.x) > ObscuredCheatingDetector.Instance.vector3Epsilon)
                    ObscuredCheatingDetector.Instance.OnCheatingDetected();

                return decrypted;
			}
			set 
			{
				// Setting a component replaces only that component's encrypted int and, while the
				// detector runs, the matching part of the plain copy.
				hiddenValue.EncryptedX = EncryptComponent(value);
				if (ObscuredCheatingDetector.ExistsAndIsRunning) 
					fakeValue.x = value;
			}
		}

		// gets actual decrypted y value
		public float y
		{
			get 
			{
                float decrypted = DecryptComponent(this.hiddenValue.EncryptedY);

                if (ObscuredCheatingDetector.ExistsAndIsRunning && !fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - fakeValue.y) > ObscuredCheatingDetector.Instance.vector3Epsilon)
                    ObscuredCheatingDetector.Instance.OnCheatingDetected();

                return decrypted;
			}
			set
			{
				hiddenValue.EncryptedY = EncryptComponent(value);
				if (ObscuredCheatingDetector.ExistsAndIsRunning) 
					fakeValue.y = value;
			}
		}

		// gets actual decrypted z value
		public float z
		{
			get
			{
                float decrypted = DecryptComponent(this.hiddenValue.EncryptedZ);

                if (ObscuredCheatingDetector.ExistsAndIsRunning && !fakeValue.Equals(ObscuredVector3.initialFakeValue) && Math.Abs(decrypted - fakeValue.z) > ObscuredCheatingDetector.Instance.vector3Epsilon)
                    ObscuredCheatingDetector.Instance.OnCheatingDetected();

                return decrypted;
			}
			set
			{
				hiddenValue.EncryptedZ = EncryptComponent(value);
				if (ObscuredCheatingDetector.ExistsAndIsRunning) 
					fakeValue.z = value;
			}
		}
        #endregion

        #region public interface
        /// <summary>
        /// Indices 0, 1 and 2 map to x, y and z through the component properties, so every indexed
        /// access gets the same decryption and tamper check; any other index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float this[int index]
        {
			get 
			{
				switch (index)
				{
					case 0:
						return x;
					case 1:
						return y;
					case 2:
						return z;
					default:
						throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
                    case 0:
                        x = value;
                        break;
                    case 1:
                        y = value;
                        break;
                    case 2:
                        z = value;
						break;
					default:
						throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		/// <summary>
		/// Returns string that represents the current object. 
		/// </summary>
		public override string ToString()
        {
            // Formats the decrypted value, so it prints exactly as the plain Vector3 would.
            return InternalDecrypt().ToString();
		}

		/// <summary>
		/// Returns string that represents the current vector.
		/// Relies on Vector3.ToString() method and it's format arg.
		/// Format rules: http://msdn.microsoft.com/en-us/library/system.single.tostring.aspx 
		/// </summary>
        /// <param name="format">Format string</param>
        public string ToString(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		#endregion

        #region deprecated
        /// <summary>
        /// Original Vector3 "encryption" method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use Encrypt() instead.
        /// </summary>
        /// <returns>Encrypted Vector3.</returns>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use Encrypt() instead.", false)]
        public static Vector3 EncryptDeprecated(Vector3 value)
        {
            return EncryptDeprecated(value, 0);
        }

        /// <summary>
        /// Original Vector3 "encryption" method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use Encrypt() instead.
        /// </summary>
        /// <param name="value">Value to encrypt</param>
        /// <param name="key">Encryption key</param>
        /// <returns>Encrypted value</returns>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use Encrypt() instead.", false)]
        public static Vector3 EncryptDeprecated(Vector3 value, int key)
        {
            // Same key-0 fallback as Encrypt, but the encrypted ints are written back into the
            // float components of a Vector3.
            if (key == 0)
                key = ObscuredVector3.cryptoKey;

            value.x = ObscuredFloat.Encrypt(value.x, key);
            value.y = ObscuredFloat.Encrypt(value.y, key);
            value.z = ObscuredFloat.Encrypt(value.z, key);

            return value;
        }

        /// <summary>
        /// Original Vector3 "decryption" method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use Decrypt() instead.
        /// </summary>
        /// <returns>Decrypted Vector3</returns>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use Decrypt() instead.", false)]
        public static Vector3 DecryptDeprecated(Vector3 value)
        {
            return DecryptDeprecated(value, 0);
        }
        /// <summary>
        /// Original Vector3 "decryption" method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use Decrypt() instead.
        /// </summary>
        /// <param name="value">Value to decrypt</param>
        /// <param name="key">Decryption key</param>
        /// <returns>Decrypted value</returns>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use Decrypt() instead.", false)]
        public static Vector3 DecryptDeprecated(Vector3 value, int key)
        {
            if (key == 0)
                key = ObscuredVector3.cryptoKey;

            // Casts each float back to int before decrypting, which reverses how EncryptDeprecated
            // stores them.
            value.x = ObscuredFloat.Decrypt((int)value.x, key);
            value.y = ObscuredFloat.Decrypt((int)value.y, key);
            value.z = ObscuredFloat.Decrypt((int)value.z, key);

            return value;
        }

        /// <summary>
        /// Original GetEncrypted() method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use GetEncrypted() instead.
        /// </summary>
        /// <returns>Encrypted Vector3.</returns>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use GetEncrypted() instead.", false)]
        public Vector3 GetEncryptedDeprecated()
        {
            this.ApplyNewCryptoKey();
            // Converts the raw struct to a Vector3 through its explicit cast, which copies the
            // ints as numbers.
            return (Vector3)hiddenValue;
        }

        /// <summary>
        /// Original SetEncrypted() method, used before version 1.3.1.
        /// Can lead to cheating detection false positives.
        /// Please use SetEncrypted() instead.
        /// </summary>
        [ObsoleteAttribute("This method may lead to the cheating detection false positives. Please use SetEncrypted() instead.", false)]
        public void SetEncryptedDeprecated(Vector3 encrypted)
        {
            // Uses the raw struct's explicit cast from Vector3, which truncates each float to an
            // int without decrypting.
            hiddenValue = (RawEncryptedVector3)encrypted;
            if (!inited)
            {
                currentCryptoKey = ObscuredVector3.cryptoKey;
                inited = true;
            }
            if (ObscuredCheatingDetector.ExistsAndIsRunning)
                fakeValue = this.InternalDecrypt();
        }
#endregion

        #region operators

        /// <summary>
        /// Encrypts with the current static key and, while the detector runs, records the plain
        /// value so later reads can be checked; this is how an assignment such as obscured =
        /// someVector3 creates an instance.
        /// </summary>
        public static implicit operator ObscuredVector3(Vector3 value)
        {
            var instance = new ObscuredVector3(Encrypt(value, ObscuredVector3.cryptoKey));
            if (ObscuredCheatingDetector.ExistsAndIsRunning)
                instance.fakeValue = value;
            return instance;
        }

        /// <summary>
        /// Decrypting on conversion lets an ObscuredVector3 be passed wherever a Vector3 is
        /// expected.
        /// </summary>
        public static implicit operator Vector3(ObscuredVector3 value)
        {
            return value.InternalDecrypt();
        }

        /// <summary>
        /// Arithmetic decrypts the operands, computes on plain Vector3s, and encrypts the result
        /// again through the implicit conversion, so each result is a new instance under the
        /// current key; for example, (1,2,3) + (1,1,1) is decrypted, summed to (2,3,4), and then
        /// encrypted.
        /// </summary>
        public static ObscuredVector3 operator +(ObscuredVector3 a, ObscuredVector3 b)
        {
            return (Vector3)a.InternalDecrypt() + b.InternalDecrypt();
        }

        public static ObscuredVector3 operator +(Vector3 a, ObscuredVector3 b)
        {
            return a + (Vector3)b.InternalDecrypt();
        }

        public static ObscuredVector3 operator +(ObscuredVector3 a, Vector3 b)
        {
            return (Vector3)a.InternalDecrypt() + b;
        }

        public static ObscuredVector3 operator -(ObscuredVector3 a, ObscuredVector3 b)
        {
            return (Vector3)a.InternalDecrypt() - b.InternalDecrypt();
        }

        public static ObscuredVector3 operator -(Vector3 a, ObscuredVector3 b)
        {
            return a - (Vector3)b.InternalDecrypt();
        }

        public static ObscuredVector3 operator -(ObscuredVector3 a, Vector3 b)
        {
            return (Vector3)a.InternalDecrypt() - b;
        }

        public static ObscuredVector3 operator -(ObscuredVector3 a)
        {
            return (Vector3)(-a.InternalDecrypt());
        }

        public static ObscuredVector3 operator *(ObscuredVector3 a, float d)
        {
            return (Vector3)a.InternalDecrypt() * d;
        }

        public static ObscuredVector3 operator *(float d, ObscuredVector3 a)
        {
            return d * (Vector3)a.InternalDecrypt();
        }

        public static ObscuredVector3 operator /(ObscuredVector3 a, float d)
        {
            return (Vector3)a.InternalDecrypt() / d;
        }

        /// <summary>
        /// Equality uses Vector3's == on the decrypted values, so two instances under different
        /// keys still compare by their plain vectors rather than by their encrypted ints.
        /// </summary>
        public static bool operator ==(ObscuredVector3 lhs, ObscuredVector3 rhs)
        {
            return lhs.InternalDecrypt() == rhs.InternalDecrypt();
        }

        public static bool operator ==(Vector3 lhs, ObscuredVector3 rhs)
        {
            return lhs == rhs.InternalDecrypt();
        }

        public static bool operator ==(ObscuredVector3 lhs, Vector3 rhs)
        {
            return lhs.InternalDecrypt() == rhs;
        }

        public static bool operator !=(ObscuredVector3 lhs, ObscuredVector3 rhs)
        {
            return lhs.InternalDecrypt() != rhs.InternalDecrypt();
        }

        public static bool operator !=(Vector3 lhs, ObscuredVector3 rhs)
        {
            return lhs != rhs.InternalDecrypt();
        }

        public static bool operator !=(ObscuredVector3 lhs, Vector3 rhs)
        {
            return lhs.InternalDecrypt() != rhs;
        }

        public override bool Equals(object other)
        {
            if (other is ObscuredVector3)
                return this.InternalDecrypt().Equals(((ObscuredVector3)other).InternalDecrypt());
            return this.InternalDecrypt().Equals(other);
        }

        /// <summary>
        /// Hashes the decrypted value, so equal plain vectors hash the same whatever key encrypted
        /// them.
        /// </summary>
        public override int GetHashCode()
        {
            return this.InternalDecrypt().GetHashCode();
        }

        #endregion
    }
}
