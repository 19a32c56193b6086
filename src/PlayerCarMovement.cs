/*
 * Drives the player's Rigidbody from keyboard and InControl input. Every frame it resets speed to
 * the forced speed and turn rate to zero, then steering, sliding and acceleration adjust them in
 * that order, and moveCar applies them. The car travels along the negative of its travel
 * direction. While sliding, that direction lags behind the facing, producing drift. When there is
 * no turn input and no sliding, the car eases its heading onto the nearest of four axis
 * directions. ExplodeCar frees the body's constraints and stops this component.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PlayerCar))]
public class PlayerCarMovement : MonoBehaviour
{
    /// <summary>
    /// Scales speed to world units per second: speed 1 moves 52 units per second.
    /// </summary>
    private float _updateMod = 52f;

    private float _forcedSpeed = 1f;
    private float _speed;
    private float _inputSpeed = 0.5f;
    /// <summary>
    /// Braking removes 0.5 × 0.4 = 0.2, so per-frame speed is 0.8 braking, 1 idle or 1.5
    /// accelerating.
    /// </summary>
    private float _speedReduction = 0.4f;

    private float _turnSpeed;
    private float _turnInputSpeed = 5.0f;
    private float _turnInputSpeedIncreasement = 1.5f;
    /// <summary>
    /// Distance between unit vectors; 0.4 equals about 23 degrees, so only headings within that
    /// angle of an axis are aligned.
    /// </summary>
    private float _alignmentDistance = 0.4f;

    /// <summary>
    /// Stick dead zone: smaller X deflections fall back to keyboard and d-pad steering.
    /// </summary>
    private float _gamePadTriggerValue = 0.2f;

    private bool _isSliding;
    private bool _isRotating;
    private bool _isTurning;

    private Vector3 _currentDirection;

    private Vector3[] _alignedDirections = {
        new Vector3(0, 0, -1),
        new Vector3(-1, 0, 0),
        new Vector3(0, 0, 1),
        new Vector3(1, 0, 0),
    };

    private Rigidbody _rb;

    public float ForcedSpeed
    {
        get { return _forcedSpeed; }
    }

    public float Speed
    {
        get { return _speed; }
    }

    public float TurnSpeed
    {
        get { return _turnSpeed;  }
    }

    public bool IsBoosting { get; private set; }

    public bool IsSliding
    {
        get { return _isSliding; }
    }

    public bool InputIsAccelerating {
        get { return InControl.InputManager.ActiveDevice.Action1.IsPressed || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow); }
    }

    public bool InputIsBraking {
        get { return InControl.InputManager.ActiveDevice.Action2.IsPressed || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow); }
    }

    public bool InputIsSliding
    {
        get { return Input.GetKey(KeyCode.DownArrow) || InControl.InputManager.ActiveDevice.Action2.IsPressed; }
    }

    public bool InputWasSliding {
        get { return Input.GetKeyUp(KeyCode.DownArrow) || InControl.InputManager.ActiveDevice.Action2.WasReleased; }
    }

    public bool InputIsTurningLeft
    {
        get { return Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || InControl.InputManager.ActiveDevice.DPadLeft.IsPressed; }
    }

    public bool InputIsTurningRight
    {
        get { return Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || InControl.InputManager.ActiveDevice.DPadRight.IsPressed; }
    }

    private void Awake()
	{
        _rb =  GetComponent<Rigidbody>();
    }

	void Update () 
	{
		// Resetting each frame means speed changes and turning last only while the input is held.
		_turnSpeed = 0f;
        _speed = _forcedSpeed;

        // Order matters: sliding multiplies the turn rate steering just set, and moveCar uses the
        // final values.
        steering();
        sliding();
        acceleration();

        moveCar();
	}

	public void ExplodeCar(Vector3 explosionSourceVector)
	{
        _isSliding = false;
        _rb.constraints = RigidbodyConstraints.None;
        // Force 1000 within radius 10, from a point one unit below the given source.
        _rb.AddExplosionForce(1000, explosionSourceVector - transform.up, 10);
        enabled = false;
    }

	private void steering()
	{
	    float sliderX = InControl.InputManager.ActiveDevice.LeftStick.X;

        if (sliderX >= _gamePadTriggerValue || sliderX <= -_gamePadTriggerValue)
        {
            // Stick X times 5, rounded to an integer: X = 0.6 gives 3 and full deflection gives 5.
            // Deflections below the dead zone never reach here.
            _turnSpeed += Mathf.RoundToInt(sliderX * _turnInputSpeed);
            _isTurning = true;
        }
        else if (InputIsTurningLeft)
        {
            _turnSpeed = -_turnInputSpeed;
            _isTurning = true;
        }
        else if (InputIsTurningRight)
        {
            _turnSpeed = _turnInputSpeed;
            _isTurning = true;
        }
		else
		{
            _isTurning = false;
        }
	}

    private void acceleration()
    {
        if (InputIsAccelerating)
        {
            _speed += _inputSpeed;
        }
        else if (InputIsBraking)
        {
            _speed -= _inputSpeed * _speedReduction;
        }
    }

	private void sliding()
    {
        if (InputIsSliding) {
           
            // While sliding, the travel direction moves only 4% toward the facing each frame, and
            // turning is 1.5 times faster.
            _currentDirection = Vector3.Lerp(_currentDirection, transform.forward, 0.04f);
            _turnSpeed *= _turnInputSpeedIncreasement;
            _isSliding = true;

        }
        else
        {
            _isSliding = false;
            // Without sliding, the car travels straight along its facing.
            _currentDirection = transform.forward;
        }
    }

	private void alignToGrid()
	{
        // Directions are 90 degrees apart and the threshold is about 23 degrees, so at most one
        // direction matches. rotateCar also ignores calls while a rotation is running.
        foreach (Vector3 dir in _alignedDirections)
        {
            float distance = Vector3.Distance(dir, transform.forward);
            if( distance < _alignmentDistance)
            {
                StartCoroutine(rotateCar(Quaternion.FromToRotation(transform.forward,dir)));
            }
        }

        
    }

    private IEnumerator rotateCar(Quaternion deltaRotation)
    {

        if (!_isRotating)
        {
            _isRotating = true;

            Quaternion targetRotation = _rb.rotation * deltaRotation;

            float timer = 0;
            float rotationTime = 0.3f;

            // Each frame lerps from the body's current rotation toward the target, with the ratio
            // reaching 1 after 0.3 seconds. Any turn input breaks out early.
            while (timer <= rotationTime)
            {
                if( _isTurning)
                {
                    break;
                }
                timer += Time.deltaTime;
                float val = timer / rotationTime;
                _rb.MoveRotation(Quaternion.Lerp(_rb.rotation, targetRotation, val));

                // Keeps the travel direction matched to the facing while aligning, so the car does
                // not drift.
                _currentDirection = transform.forward;
                yield return null;
            }
            // Zeroing the x and z quaternion components strips pitch and roll, keeping the car
            // upright about Y.
            Quaternion q = transform.rotation;
            q.x = 0;
            q.z = 0;
            transform.rotation = q;
            _isRotating = false;
        }

    }
	
	private void moveCar()
    {
        // For example, speed 1.5 moves 78 units per second.
        float posZ = _speed * _updateMod;
        _rb.MovePosition(transform.position - _currentDirection * posZ * Time.deltaTime);

        float turnY = _turnSpeed * _updateMod;
        if (turnY != 0)
        {
            // The per-frame angle is rounded to whole degrees: turn rate 5 gives 260 degrees per
            // second, about 4 degrees per frame at 60 fps.
            Quaternion deltaRotation = Quaternion.Euler(new Vector3(0f, Mathf.RoundToInt(turnY * Time.deltaTime), 0));
            // Only part of the step is applied: 70% while accelerating or braking and 90% at
            // forced speed.
            if (_speed != _forcedSpeed)
            {
                _rb.MoveRotation(Quaternion.Lerp(_rb.rotation, _rb.rotation * deltaRotation, 0.7f));
            }
            else
            {
                _rb.MoveRotation(Quaternion.Lerp(_rb.rotation, _rb.rotation * deltaRotation, 0.9f));
            }
        }
        else if(!_isSliding)
        {
            // Aligning only without turn input and without sliding lets drifts finish before the
            // heading snaps.
            alignToGrid();
        }
    }
}
