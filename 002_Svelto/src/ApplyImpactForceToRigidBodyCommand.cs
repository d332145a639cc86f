/*
 * Wraps one impulse hit as a command, so it can be stored and run later. Execute pushes the
 * rigidbody at the hit point.
 */
using UnityEngine;


    public sealed class ApplyImpactForceToRigidBodyCommand : ICommand
    {
        public ApplyImpactForceToRigidBodyCommand(Rigidbody rigidBody, Vector3 direction, float scale, Vector3 hitPosition)
        {
            _rigidBody = rigidBody;
            _direction = direction;
            _scale = scale;
            _hitPosition = hitPosition;
        }

        public void Execute()
        {
            // If the body is missing or destroyed, Execute does nothing.
            if (_rigidBody != null)
            {
                // Normalizing makes scale alone set the impulse size. Direction (3,0,4) with scale
                // 10 gives (6,0,8), and a zero direction gives no force.
                _rigidBody.AddForceAtPosition(_direction.normalized * _scale, _hitPosition, ForceMode.Impulse);
            }
        }

        private readonly Rigidbody _rigidBody;
        private readonly Vector3 _hitPosition;
        private readonly Vector3 _direction;
        private readonly float _scale;
    }
