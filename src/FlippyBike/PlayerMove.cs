/*
 * Drives a Unity Rigidbody bike that the player controls by holding the mouse button. Each physics
 * step reads the input and builds forward speed in the `velocity` field, which is written straight
 * into the body's Z velocity. It also burns fuel and, while the bike is in the air, adds pitch
 * torque so the bike flips. CheckGround casts rays down from both wheel colliders to set
 * isGrounded, and most other branches depend on that flag. DetectFlip counts completed rotations
 * in the air and awards coins and milestones, while Update checks each landing against the ground
 * normal and gives fuel for near-level landings. OnDeath runs when the bike is grounded upside
 * down: it frees the body, hands the camera to the rider's rigidbody and ends the level two
 * seconds later.
 */
using TPC.CameraScripts;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FlippyBike
{
    public class PlayerMove : MonoBehaviour
    {
        /// <summary>
        /// Compared in Update with the dot product of the bike's up vector and the ground normal
        /// under it; 0.98 accepts an up vector within about 11.5 degrees of that normal.
        /// </summary>
        public float Angle_Threshold_For_Perfect_Landing = .98f;

        public GameObject[] TwinColliders;
        public GameObject FlipTrailEffect;
        public BikeSounds bikeSounds;
        public GameObject Fire_burst;
        public WheelTest LWT;
        public WheelTest RWT;
        /// <summary>
        /// Both spring values are copied from the wheel colliders in Awake; nothing in this class
        /// writes them back.
        /// </summary>
        public float Front_Wheel_Collider_Spring;
        public float Rear_Wheel_Collider_Spring;
        float Pitch;
        float PitchDelay;
        public Text spinsCountText;
        public Text torqueText;
        public Text bikePick;
        public Text maxSpeed;
        public float fuelDeduct = 2.0f;

        [Header("Bike References")]
        public GameObject player;
        public Transform bikeBody;
        public float AntiRoll = 20000.0f;
        /// <summary>
        /// Replaced in OnEnable by the value from player data, so the inspector value does not
        /// survive enabling.
        /// </summary>
        public int awardFlipCoinsFactor = 14;
        public float IntensityMultiplier = 1.0f;
        public float TroqueDepletionFactor = 7000.0f;
        public float PickDepleter = 0.5f;

        [Header("Bike Utilities")]
        public bool isDead = false;
        public float maxDistance;
        public bool isGrounded;
        public bool isFWheelOnGround;
        public bool isRWheelOnGround;
        [SerializeField] bool IsMouseInput = true;
        public bool OutOfFuel;
        public float TorqueDepleter = 10.0f;
        public float DeathForce = 10.0f;
        public ForceMode mode = ForceMode.VelocityChange;
        public ForceMode Pmode = ForceMode.VelocityChange;
        public float PDeathForce = 10.0f;
        public bool isFrontTilted;
        public bool moving = false;
        float currenHitDistance = 0;
        /// <summary>
        /// Set by FixedUpdate when the bike is at y &gt;= 4 and not grounded; Update reads it on
        /// the next grounded frame and clears it, so the landing logic runs once per landing rather
        /// than on every grounded frame.
        /// </summary>
        public bool cameFromAir = false;
        private bool perfectLanding = false;

        [Header("Progress")]
        public float maxDistanceToCover;
        public float distanceCovered;
        public float TotalDistance;

        [Header("Fuel")]
        public float fuelAmount;
        public float maxFuelAmount;

        [Header("Bike Physics")]
        public float suspensionStiffness;
        public GameObject COM;
        public float actualTourque;
        public float maxTorque;
        public float defaultTorque;
        Vector3 origin;
        Vector3 direction;
        /// <summary>
        /// Forward speed along world Z. FixedUpdate copies it into rb.velocity.z each step, so it
        /// is the only source of forward motion; holding raises it and releasing decays it.
        /// </summary>
        public float velocity;
        /// <summary>
        /// Acceleration in units per second squared added to velocity while holding on the ground.
        /// Part of it is also subtracted when coasting or when out of fuel.
        /// </summary>
        public float bikePickValue;
        public float downForce;
        public Rigidbody rb;
        /// <summary>
        /// Reference orientation for DetectFlip: a completed flip is counted when the current euler
        /// x and z come back within the flip margins of these values.
        /// </summary>
        [SerializeField] Vector3 eulerAngle = new Vector3(359, 0.0f, 0.0f);
        /// <summary>
        /// Acceleration only continues while velocity &lt;= this value, so velocity can end one
        /// step's increment above it.
        /// </summary>
        public float velocityThreshold;
        public float tourque = 0.0f;
        float startingVelocityThreshold;

        [Header("Flip Settings")]
        public int spins = 0;
        public int TotalFlips = 0;
        public TextMesh flipCoins;
        /// <summary>
        /// Arms flip detection once the reference z minus the current z drops below this many
        /// degrees. With a reference z of 0, a current z of 80 gives -80 and arms it.
        /// </summary>
        public float DetectionAngle = -70f;
        /// <summary>
        /// Together with LowerBoundFlipMargin, sets the degree window that both the z and x
        /// differences must fall inside for an armed rotation to count as one flip.
        /// </summary>
        [SerializeField] float FlipMargin = 10;
        [SerializeField] float LowerBoundFlipMargin = -10;
        public float rotationAngle;
        Quaternion lastRotation;
        /// <summary>
        /// Increments on each perfect landing and resets to 0 on any other landing. It is cast to
        /// int when passed to the milestone check.
        /// </summary>
        public float Consecutive_Perfect_Landings = 0;

        [Header("Wheel Settings")]
        public WheelCollider fWheelCollider;
        public WheelCollider rWheelCollider;
        public Transform fWheel;
        public Transform rWheel;
        public WheelSuspension fWheelSuspension;

        [Header("Bike Effects")]
        public Light brakeLight;
        public GameObject Wheel_Trail;
        public GameObject explosionPrefab;
        public GameObject spinEffectPrefab;
        public GameObject WheelParticlePrefab;
        ParticleSystem explosionParticles;
        ParticleSystem spinEffectPaticles;
        public ParticleSystem fuelParticles;
        public bool isAirborne;

        [Header("Momentum Paramters")]
        [Range(0, 1)]
        public float Intentsity;
        public float ExtraForceForPress;
        public float CoinsInSingleRun;
        /// <summary>
        /// Built in OnEnable to freeze Y and Z rotation and X position, so the bike can only pitch
        /// about X and move in the Y-Z plane. RestoreSprings and ReviveCurrent apply it to the
        /// body.
        /// </summary>
        public RigidbodyConstraints rbc;
        /// <summary>
        /// True while the button is held during play; FixedUpdate uses it to keep the body
        /// non-kinematic even when it is almost still.
        /// </summary>
        bool IsHold = false;
        /// <summary>
        /// Rider object, assigned in OnDeath; MakeRagdollKinematic reads it.
        /// </summary>
        [SerializeField] private GameObject P;
        Vector3 startforward;
        [SerializeField] bool IsInAir;
        int i;
        /// <summary>
        /// Armed by DetectFlip once the bike has rotated past DetectionAngle. A counted flip, any
        /// grounded CheckGround and a landing onto a Jump surface all disarm it.
        /// </summary>
        public bool StartDetection;
        bool isjump;
        /// <summary>
        /// Counts rear-wheel Jump hits in CheckJumps, which decides when the extra sound clip
        /// plays.
        /// </summary>
        int count;
        [SerializeField] bool isFrontOnJump;
        [SerializeField] bool isRearOnJump;
        /// <summary>
        /// Set by MarkAirBorne only if the bike is still off the ground 0.4 s after leaving it, and
        /// cleared by CheckGround on contact.
        /// </summary>
        public bool AirBorne;
        float originalDrag;

        [SerializeField] bool IsRecoil;

        private void Awake()
        {
            Front_Wheel_Collider_Spring = fWheelCollider.suspensionSpring.spring;
            Rear_Wheel_Collider_Spring = rWheelCollider.suspensionSpring.spring;
            // Physics.gravity is global and affects every Rigidbody in the scene; Update keeps
            // rewriting it.
            Physics.gravity = new Vector3(0, -9.81f, 0);
            startingVelocityThreshold = velocityThreshold;
            // Both effect systems are created once here and stay hidden until OnDeath or
            // DetectFlip moves and shows them.
            explosionParticles = GameObject.Instantiate(explosionPrefab).GetComponent<ParticleSystem>();
            explosionParticles.gameObject.SetActive(false);
            spinEffectPaticles = GameObject.Instantiate(spinEffectPrefab).GetComponent<ParticleSystem>();
            spinEffectPaticles.gameObject.SetActive(false);
            rotationAngle = transform.eulerAngles.x;
        }

        /// <summary>
        /// A volume of exactly 0 deactivates every bike audio object; any other value reactivates
        /// them.
        /// </summary>
        public void CheckBikeSounds()
        {
            if (GameBase.UserPrefs.soundVolume == 0)
            {
                bikeSounds.Toggle_All(false);
            } else
            {
                bikeSounds.Toggle_All(true);
            }
        }

        void OnEnable()
        {
            // Re-enables collisions between the Bike and Driver layers, which OnDeath turns off.
            Toggle_Driver_BikeCollision(true);
            TotalFlips = 0;
            CheckBikeSounds();
            rb = GetComponent<Rigidbody>();
            rbc = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX;
            startforward = transform.forward;
            lastRotation = transform.rotation;
            awardFlipCoinsFactor = SingeltonBase<PlayerDataController>.Instance.playerData.GetCoinsPerFlip();
            // The body starts fully frozen and stays that way until RestoreSprings or
            // ReviveCurrent applies rbc.
            rb.constraints = RigidbodyConstraints.FreezeAll;
            // centerOfMass is in local space, so the COM object's world position is converted into
            // this transform's frame.
            rb.centerOfMass = transform.InverseTransformPoint(COM.transform.position);
        }

        IEnumerator DisableBloom()
        {
            yield return new WaitForSeconds(0.8f);
            perfectLanding = false;
        }

        void Fix()
        {
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }
        void Update()
        {
            // While falling through the air, gravity is raised to -30 for a quicker drop;
            // otherwise it is set back to -9.81. A gravity of -100 set elsewhere is left untouched
            // in both branches.
            if (rb.velocity.y < 0 & !isGrounded & Physics.gravity.y != -100)
            {
                Physics.gravity = new Vector3(0, -30f, 0);
            }
            else if (Physics.gravity.y != -100)
            {
                Physics.gravity = new Vector3(0, -9.81f, 0);
            }
            // Recomputed every frame so that moving the COM object takes effect on the body.
            rb.centerOfMass = transform.InverseTransformPoint(COM.transform.position);
            // Any exception from these three HUD writes, for example an unassigned Text, is
            // swallowed so the landing logic below still runs.
            try
            {
                maxSpeed.text = velocityThreshold.ToString();
                bikePick.text = bikePickValue.ToString();
                torqueText.text = actualTourque.ToString();
            } catch (Exception)
            {
            }
            
            if (isGrounded && cameFromAir)
            {
                RaycastHit groundCheck;
                // Landing on a Jump-tagged surface after a confirmed AirBorne period clears the
                // spin count and disarms flip detection.
                if (Physics.Raycast(transform.position, -transform.up, out groundCheck, 10))
                {
                    if (groundCheck.collider.CompareTag("Jump") && AirBorne)
                    {
                        spins = 0;
                        Debug.Log("From Air to Jump");
                        StartDetection = false;
                    }
                }

                if (GameBase.UserPrefs.soundVolume > 0.5)
                {
                    bikeSounds.lowCrash.Play();
                }
                BodyCameFromAbove();
                cameFromAir = false;
                RaycastHit hit;
                float dot = 0;
                // If nothing is hit within 10 units, dot stays 0, which fails the threshold and
                // counts as an imperfect landing.
                if (Physics.Raycast(transform.position, -transform.up, out hit, 10))
                {
                    dot = Vector3.Dot(transform.up, hit.normal);
                }

                if (dot >= Angle_Threshold_For_Perfect_Landing & !isDead & !OutOfFuel)
                {
                    // With eulerAngles.x = 3, a is 177 and b is 357, so the angle test passes.
                    float a = 180 - transform.eulerAngles.x;
                    float b = 360 - transform.eulerAngles.x;

                    if (a <= 185 | b >= 355)
                    {
                        // DampSprings locks all rotation on top of rbc, and FixFprings, invoked
                        // 0.3 s later, reapplies rbc alone so pitch is free again.
                        DampSprings();
                        Invoke(nameof(FixSprings), 0.3f);
                        LowerSpeed();
                        GameBase.GamePlayManager.instance.hud.ShowFuelText();
                        fuelParticles.gameObject.SetActive(true);
                        fuelParticles.Play();
                        if (GameBase.UserPrefs.soundVolume > 0.5)
                        {
                            bikeSounds.fuelSound.Play();
                        }
                        GameBase.GamePlayManager.instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.PERFECT_LANDINGS_IN_ROW, (int)++Consecutive_Perfect_Landings);
                        // Refills 5% of the tank, clamped to the maximum: with a maximum of 100
                        // and 97 in the tank, fuel becomes 100, not 102.
                        fuelAmount += maxFuelAmount * 0.05f;
                        fuelAmount = Mathf.Clamp(fuelAmount, 0, maxFuelAmount);
                        GameBase.GamePlayManager.instance.hud.UpdateFuel(fuelAmount, maxFuelAmount);
                    }
                    else
                    {
                        Debug.LogError("Angle Condition Fail: " + a + " o : " + b + " o :" + transform.eulerAngles.x);
                    }
                }
                else
                {
                    // Any landing that fails the dot, death or fuel test breaks the
                    // perfect-landing streak and still costs speed.
                    Consecutive_Perfect_Landings = 0f;
                    LowerSpeed();
                }
            }
        }

        public void TutorialCheck()
        {
            if (transform.position.y > .35f)
            {

            }
            else
            {

            }
        }

        /// <summary>
        /// Calls RestoreSprings with isRestore false, which freezes all rotation in addition to
        /// rbc.
        /// </summary>
        public void DampSprings()
        {
            RestoreSprings();
        }

        public void FixSprings()
        {
            RestoreSprings(true);
        }

        /// <summary>
        /// Builds the constraints from rbc. Without isRestore, all rotation axes are also frozen;
        /// with isRestore, rbc is applied alone.
        /// </summary>
        public void RestoreSprings(bool isRestore = false)
        {
            RigidbodyConstraints _rbc = rbc;
            if (!isRestore)
            {
                _rbc |= RigidbodyConstraints.FreezeRotation;
            }
            // Falls back to GetComponent when rb has not yet been assigned by OnEnable.
            if (rb)
            {
                rb.constraints = _rbc;
            }
            else
            {
                GetComponent<Rigidbody>().constraints = _rbc;
            }
        }

        /// <summary>
        /// Scales the Rigidbody's whole velocity by 0.65, so 20 becomes 13. The `velocity` field
        /// itself is not changed.
        /// </summary>
        public void LowerSpeed()
        {
            if (isFrontOnJump & !isRearOnJump)
            {
            }
            else if (isFrontOnJump & isRearOnJump)
            {
            }

            rb.velocity *= 0.65f;
        }

        /// <summary>
        /// Runs one second after a hold starts while the first tutorial is unfinished. If the
        /// button is still held then, it hides the prompt and saves the tutorial as done.
        /// </summary>
        void CheckHold()
        {
            if (IsHold)
            {
                GameBase.GamePlayManager.instance.hud.Toggle_Tutorial(false, string.Empty);
                GameBase.UserPrefs.IsTutorial1 = true;
                GameBase.UserPrefs.Save();
            }
        }
        void FixedUpdate()
        {
            if (!isDead)
            {
                // When the body is almost still (under 0.05) and the button is up, it becomes
                // kinematic and parks in place; pressing makes it dynamic again so forces apply.
                rb.isKinematic = (rb.velocity.magnitude < 0.05f & !IsHold);
            }
            // Shows the hold-to-spin prompt on every step the bike is above y = 7 while
            // IsTutorial2 is false.
            if (!GameBase.UserPrefs.IsTutorial2 & transform.position.y > 7)
            {
                GameBase.GamePlayManager.instance.hud.Toggle_Tutorial(true, "Hold To Spin", true);
            }

            // Because rotation is limited to X, the cross product's components sum to the sine of
            // the pitch, so Atan2 gives the signed tilt in radians. On the ground, a tilt above 1
            // rad (about 57 degrees) applies -actualTourque*100 about X, and a tilt below -0.6 rad
            // (about 34 degrees) applies a fixed +10000.
            if (Mathf.Atan2(Vector3.Dot(Vector3.Cross(Vector3.up, transform.up), Vector3.one), Vector3.Dot(transform.up, Vector3.up)) > 1 && isGrounded && !isDead)
            {
                rb.AddTorque(-actualTourque * 100, 0, 0);
            }
            else if (Mathf.Atan2(Vector3.Dot(Vector3.Cross(Vector3.up, transform.up), Vector3.one), Vector3.Dot(transform.up, Vector3.up)) < -0.6f && isGrounded && !isDead)
            {
                rb.AddTorque(10000, 0, 0);
            }



            // After death, everything below is skipped and the freed body is left to physics.
            if (isDead)
            {
                WheelParticlePrefab.SetActive(false);
                return;
            }

            if (spinsCountText)
            {
                spinsCountText.text = "Spins : " + spins;
            }

            // Only rising to y >= 4 counts as a jump that triggers the landing logic in Update;
            // lower hops do not.
            if (transform.position.y >= 4 && !isGrounded)
            {
                cameFromAir = true;
            }

            if (!isGrounded)
            {
                rb.AddForce(Vector3.down * downForce, ForceMode.Impulse);
                rb.AddForce(Vector3.forward * 90, ForceMode.Impulse);
                WheelParticlePrefab.SetActive(false);
                if (GameBase.UserPrefs.soundVolume > 0.5)
                {
                    bikeSounds.HighEngine.volume = 0.1f;
                    bikeSounds.LowEngine.enabled = true;
                }

                if (fuelParticles.isPlaying)
                {
                    fuelParticles.Stop();
                }
            }

            if (isGrounded & GameBase.GamePlayManager.instance.isGameStarted)
            {
                if (GameBase.UserPrefs.soundVolume > 0.5)
                {
                    bikeSounds.LowEngine.enabled = false;
                    // Since the Lerp starts from 0, this is a fixed value rather than an easing:
                    // with a step of 0.02 s it gives 0.4.
                    bikeSounds.HighEngine.volume = Mathf.Lerp(0, 2, 10 * Time.deltaTime);
                }
                if (velocity <= 0)
                {
                    WheelParticlePrefab.SetActive(false);
                }
                Sound();
            }

            // The brake light eases toward 0.5 below speed 10 and fades toward 0 above it.
            if (velocity < 10)
            {
                brakeLight.intensity = Mathf.Lerp(brakeLight.intensity, 0.5f, 0.1f);
            }
            else
            {
                brakeLight.intensity = Mathf.Lerp(brakeLight.intensity, 0, 0.01f);
            }

            // While holding, there are three cases: grounded with fuel accelerates, grounded
            // without fuel slows at PickDepleter times the pick rate, and in the air builds spin
            // torque.
            if (Input.GetMouseButton(0) & GameBase.GamePlayManager.instance.isGameStarted)
            {
                IsHold = true;
                // IsInvoking stops a second CheckHold from being queued while one is pending.
                if (!GameBase.UserPrefs.IsTutorial1 & !IsInvoking("CheckHold"))
                {
                    Invoke(nameof(CheckHold), 1f);
                }
                FlipTrailEffect.SetActive(!isGrounded);
                BodyRotation();
                if (isGrounded && fuelAmount > 0)
                {
                    WheelParticlePrefab.SetActive(true);
                    // With bikePickValue 15 and a 0.02 s step, velocity rises by 0.3 per step
                    // until it passes velocityThreshold.
                    if (velocity <= velocityThreshold)
                    {
                        velocity += bikePickValue * Time.deltaTime;
                    }
                }
                else if (isGrounded && fuelAmount <= 0)
                {
                    if (velocity > 0 && isGrounded)
                    {
                        velocity -= bikePickValue * PickDepleter * Time.deltaTime;
                    }
                }
                else
                {
                    // Intensity climbs by IntensityMultiplier plus ExtraForceForPress per second,
                    // capped at 1.04.
                    Intentsity += Time.deltaTime * IntensityMultiplier;
                    Intentsity += Time.deltaTime * ExtraForceForPress;
                    Intentsity = Mathf.Clamp(Intentsity, 0, 1.04f);
                    // The torque ramp adds 4000 per second below half of maxTorque and 6000 per
                    // second up to maxTorque. From 0 with maxTorque 10000, it reaches 5000 after
                    // 1.25 s and 10000 about 0.83 s later.
                    if (actualTourque < maxTorque / 2)
                    {
                        actualTourque += 4000f * Time.deltaTime;
                    }
                    else if (actualTourque < maxTorque)
                    {
                        actualTourque += 6000f * Time.deltaTime;
                    }
                    rb.AddTorque(-actualTourque * Intentsity * Time.fixedDeltaTime * 500, 0, 0);
                }
                // Fuel drains on every held step, on the ground or in the air, with no lower
                // clamp, so it can fall below zero.
                fuelAmount -= fuelDeduct * Time.deltaTime;
                GameBase.GamePlayManager.instance.hud.UpdateFuel(fuelAmount, maxFuelAmount);
                if (isGrounded)
                {
                    // On the ground torque is reset to maxTorque, so a jump begins at full spin
                    // torque; the ramp above only matters after a release has drained it.
                    actualTourque = maxTorque;
                }
            }
            else
            {
                IsHold = false;
                FlipTrailEffect.SetActive(false);
                IsMouseInput = false;
                // Releasing lowers intensity by IntensityMultiplier per second, clamped to 0..1.
                Intentsity -= Time.deltaTime * IntensityMultiplier;
                Intentsity = Mathf.Clamp(Intentsity, 0, 1);
                if (velocity > 0 && isGrounded)
                {
                    // Coasting on the ground loses half the pick rate per second; in the air,
                    // speeds of 10 or more lose 3 per second.
                    velocity -= (bikePickValue / 2) * Time.deltaTime;
                }
                if (velocity >= 10 && !isGrounded)
                {
                    velocity -= 3 * Time.deltaTime;
                }
                if (velocity <= 0 && fuelAmount <= 0)
                {
                }
                // After release in the air, the spin continues while torque decays by
                // TroqueDepletionFactor per second until it drops below 1000. With the default
                // 7000 and a start of 10000, that takes about 1.29 s.
                if (actualTourque >= 1000 && !isGrounded)
                {
                    actualTourque -= TroqueDepletionFactor * Time.deltaTime;
                    rb.AddTorque(-actualTourque * Intentsity * Time.fixedDeltaTime * 500, 0, 0);
                }
                if (isGrounded)
                {
                    actualTourque = maxTorque;
                }
            }

            // Once both speed and fuel reach zero, the bike is frozen and the level ends.
            // OutOfFuel keeps this from repeating on later steps.
            if (velocity <= 0 && fuelAmount <= 0 & !OutOfFuel)
            {
                OutOfFuel = true;
                rb.constraints = RigidbodyConstraints.FreezeAll;
                GameBase.GamePlayManager.instance.LevelOutOfTime();

            }

            // X velocity is forced to 0 and Z is replaced by `velocity`; only Y is left to the
            // physics engine.
            rb.velocity = new Vector3(0, rb.velocity.y, velocity);
            if (velocity > 0)
            {
                distanceCovered += velocity * Time.deltaTime;
                TotalDistance += velocity * Time.deltaTime;
            }
            GameBase.GamePlayManager.instance.hud.UpdateDistanceCovered(distanceCovered, maxDistanceToCover);

            // Flips are only detected in the air; the spin count resets on every grounded step.
            if (!isGrounded)
            {
                DetectFlip();
            }
            else
            {
                spins = 0;
            }

            // Ground state is refreshed after the logic above, so the isGrounded used earlier in
            // this step comes from the previous step.
            CheckGround();
            // Being grounded with the up vector pointing below horizontal kills the rider.
            if (Vector3.Dot(transform.up, Vector3.up) < 0 && isGrounded && !isDead)
            {
                OnDeath();
            }

            // rpm/60*360 gives degrees per second: at 120 rpm that is 720 degrees per second, or
            // 14.4 degrees per 0.02 s step.
            fWheel.Rotate((fWheelCollider.rpm / 60) * 360 * Time.deltaTime, 0, 0);
            rWheel.Rotate((rWheelCollider.rpm / 60) * 360 * Time.deltaTime, 0, 0);
        }

        private void LateUpdate()
        {
            // The distance is cast to int, so 37.8 shows as "37m".
            GameBase.GamePlayManager.instance.hud.DistanceText.text = ((int)distanceCovered) + "m";
            CheckJumps();
        }

        /// <summary>
        /// Changes the global layer collision matrix: true lets the Bike and Driver layers collide,
        /// false makes them ignore each other.
        /// </summary>
        public void Toggle_Driver_BikeCollision(bool b)
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bike"), LayerMask.NameToLayer("Driver"), !b);
        }

        /// <summary>
        /// Only acts after death, since P is assigned in OnDeath. It disables the rider animation
        /// and makes every rigidbody under the rider kinematic.
        /// </summary>
        public void MakeRagdollKinematic()
        {
            if (!isDead) return;
            P.GetComponent<BikeAnimation>().enabled = false;
            Rigidbody[] rgbs = P.GetComponent<BikeAnimation>().gameObject.GetComponentsInChildren<Rigidbody>();
            for (int i = 0; i < rgbs.Length; i++)
            {
                rgbs[i].isKinematic = true;
            }
        }

        public void OnDeath()
        {
            // The isDead guard keeps the death sequence from running twice.
            if (isDead) return;
            bikeSounds.HighEngine.gameObject.SetActive(false);
            bikeSounds.LowEngine.gameObject.SetActive(false);
            BikeAnimation rider = GetComponentInChildren<BikeAnimation>();
            Toggle_Driver_BikeCollision(false);
            FlipTrailEffect.SetActive(false);
            Fire_burst.SetActive(false);
            P = rider.gameObject;
            // Turns off CameraManager and switches its CameraController to follow the rider's
            // first child rigidbody.
            CameraManager.singleton.enabled = false;
            CameraManager.singleton.gameObject.GetComponent<CameraController>().enabled = true;
            CameraManager.singleton.gameObject.GetComponent<CameraController>().player = rider.GetComponentInChildren<Rigidbody>().gameObject;
            // Removing all constraints after the Z torque lets the bike tumble freely out of its
            // Y-Z plane.
            rb.AddTorque(Vector3.forward * 1500f, ForceMode.VelocityChange);
            rb.constraints = RigidbodyConstraints.None;
            Vector3 vel = rb.velocity.normalized;
            // The rider is pushed along the bike's direction of travel, with the vertical part cut
            // to 40%.
            Vector3 push = new Vector3(vel.x, vel.y * 0.4f, vel.z);

            rider.GetComponentInChildren<Rigidbody>().AddForce(push * PDeathForce * Time.deltaTime, Pmode);
            rider.GetComponentInChildren<Rigidbody>().AddTorque(push * (100 * PDeathForce) * Time.deltaTime, Pmode);

            if (GameBase.SoundManager.instance.IsWoohooPlayingClip()) GameBase.SoundManager.instance.Stop();

            // Resets gravity so the -30 falling value set in Update does not stay on after death.
            Physics.gravity = new Vector3(0, -9.81f, 0);

            if (GameBase.UserPrefs.soundVolume > 0f)
            {
                bikeSounds.LowEngine.enabled = false;
                bikeSounds.HighCrash.Play();
            }

            rb.freezeRotation = false;
            isDead = true;
            explosionParticles.transform.position = transform.position;
            explosionParticles.gameObject.SetActive(true);
            explosionParticles.Play();
            CameraManager.singleton.target = null;
            // The level-over call is made by EndGame after two seconds, giving the crash time to
            // play out.
            StartCoroutine(EndGame());
        }

        /// <summary>
        /// Puts the bike back at the manager's revive point, upright, with rbc constraints, fixed
        /// drag values and the camera following it again.
        /// </summary>
        public void ReviveCurrent()
        {
            rb.constraints = rbc;
            rb.drag = 4f;
            rb.angularDrag = 0.8f;
            isDead = false;
            rb.centerOfMass = transform.InverseTransformPoint(COM.transform.position);
            transform.position = GameBase.GamePlayManager.instance.RevivePoint.transform.position;
            transform.rotation = Quaternion.identity;
            CameraManager.singleton.target = transform;
        }

        IEnumerator EndGame()
        {
            yield return new WaitForSeconds(2.0f);
            GameBase.GamePlayManager.instance.LevelOutOfTime();
        }

        public void HideFire()
        {
            Fire_burst.SetActive(false);
        }

        void DetectFlip()
        {

            // The flip test uses whole-degree differences from the reference eulerAngle. For
            // example, a reference x of 359 and a current x of 355 give xangle 4, which is inside
            // the default margin of 10.
            float dotProduct = Vector3.Dot(transform.forward, startforward);
            int angle = (int)eulerAngle.z - (int)transform.eulerAngles.z;
            int xangle = (int)eulerAngle.x - (int)transform.eulerAngles.x;
            if (!StartDetection)
            {
                StartDetection = angle < DetectionAngle;
            }
            // A flip is counted when detection is armed, the bike is airborne, and both
            // differences are back within the margins. The counter then disarms so the next full
            // rotation must re-arm it.
            if (angle <= FlipMargin & angle >= LowerBoundFlipMargin & !isGrounded & StartDetection & xangle <= FlipMargin & xangle >= LowerBoundFlipMargin)
            {
                StartDetection = false;
                spins += 1;
                TotalFlips += 1;
                #region Check Flips In Single Run
                GameBase.GamePlayManager.instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.FLIPS_IN_SINGLE_RUN, TotalFlips);
                #endregion
                GameBase.UserPrefs.TOTALFLIPS += 1;
                GameBase.UserPrefs.Save();
                #region Check Flips In Total
                GameBase.GamePlayManager.instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.TOTAL_FLIPS, GameBase.UserPrefs.TOTALFLIPS);
                #endregion
                // The reward grows with each flip in the same airtime: at 10 coins per flip, the
                // third flip shows +30.
                GameBase.GamePlayManager.instance.hud.Show_Coins_Score("+" + spins * GameBase.UserPrefs.CoinsPerFlip);
                // A combo starts from the second flip. Even flip counts also show the fire burst,
                // which HideFire turns off 1.4 s later.
                if (spins > 1)
                {
                    if (spins % 2 == 0)
                    {
                        Fire_burst.SetActive(true);
                        Invoke(nameof(HideFire), 1.4f);
                    }

                    GameBase.GamePlayManager.instance.hud.ComboText.text = "Combo " + spins.ToString() + "x";
                    // The combo index is spins - 2, so the second flip passes 0.
                    GameBase.GamePlayManager.instance.hud.Show_Combo_Text(true, spins - 2);
                }

                // Coins and the flip sound are only applied when inGamplayScene is false.
                if (!GameBase.GamePlayManager.instance.inGamplayScene)
                {
                    GameBase.SoundManager.instance.PlaySoundClipWithId(0);
                    CoinsInSingleRun += (spins * GameBase.UserPrefs.CoinsPerFlip);
                    #region Check Coins In Single Run
                    // The milestone reads CoinsInSingleRun through CameraManager.singleton.player
                    // instead of this instance's field.
                    GameBase.GamePlayManager.instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.COINS_IN_SINGLE_RUN, (int)CameraManager.singleton.player.CoinsInSingleRun);
                    #endregion
                    GameBase.CoinsManager.instance.AddCoins(spins * GameBase.UserPrefs.CoinsPerFlip);
                }

                Invoke(nameof(setCoins), 0.5f);
                // The spin effect is placed 10 units ahead of the bike along Z.
                spinEffectPaticles.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 10);
                spinEffectPaticles.gameObject.SetActive(true);
            }
        }

        void setCoins()
        {
            flipCoins.gameObject.SetActive(false);
        }

        public void Move(bool isMoving)
        {
            moving = isMoving;
        }

        /// <summary>
        /// isjump is cleared on every call and set only by a rear-wheel Jump hit at speeds over 20.
        /// </summary>
        void CheckJumps()
        {
            isjump = false;
            if (velocity > 10)
            {
                origin = transform.position;
                direction = Vector3.down;
                Debug.DrawRay(fWheelCollider.transform.position, direction * (maxDistance + 1), Color.blue);
                RaycastHit hit;
                if (Physics.Raycast(fWheelCollider.transform.position, direction, out hit, maxDistance))
                {
                    if (hit.collider.tag == "Jump")
                    {
                        if (isFrontTilted)
                        {
                        }
                    }
                }
            }

            // The woosh check is skipped while the woosh is already playing, so one jump does not
            // restart it on every frame.
            if (velocity > 20 && !bikeSounds.WooshSound.isPlaying)
            {
                origin = transform.position;
                direction = Vector3.down;
                RaycastHit hit;
                if (Physics.Raycast(rWheelCollider.transform.position, direction, out hit, maxDistance))
                {
                    if (hit.collider.tag == "Jump")
                    {
                        if (GameBase.UserPrefs.soundVolume > 0.5)
                        {
                            bikeSounds.WooshSound.Play();
                        }
                        // count rises on each qualifying hit. On the hit where count is 4 and
                        // speed is above 28, clip 3 plays and count restarts from 0 before the
                        // increment.
                        if (velocity > 28 && count == 4)
                        {
                            if (!isDead)
                            {
                                GameBase.SoundManager.instance.PlaySoundClipWithId(3);
                            }
                            count = 0;
                        }
                        count++;
                        isjump = true;
                    }
                }
            }
        }

        /// <summary>
        /// The front ray reaches maxDistance and the rear ray maxDistance/1.3 (1.3 becomes 1). Only
        /// the "Ground" tag sets the on-ground flags. The Jump flags change only when a ray hits
        /// something, so a miss keeps their previous values.
        /// </summary>
        void CheckGround()
        {
            origin = transform.position;
            direction = Vector3.down;
            isFWheelOnGround = false;
            isRWheelOnGround = false;
            Debug.DrawRay(fWheelCollider.transform.position, direction * maxDistance, Color.yellow);
            RaycastHit hit;
            if (Physics.Raycast(fWheelCollider.transform.position, direction, out hit, maxDistance))
            {
                if (hit.collider.tag == "Ground")
                {
                    isFWheelOnGround = true;
                }
                if (hit.collider.tag == "Jump")
                {
                    isFrontOnJump = true;
                }
                else
                {
                    isFrontOnJump = false;
                }
            }

            Debug.DrawRay(rWheelCollider.transform.position, direction * (maxDistance / 1.3f), Color.red);

            RaycastHit hit2;
            if (Physics.Raycast(rWheelCollider.transform.position, direction, out hit2, maxDistance / 1.3f))
            {
                if (hit2.collider.tag == "Ground")
                {
                    isRWheelOnGround = true;
                }
                if (hit2.collider.tag == "Jump")
                {
                    isRearOnJump = true;
                }
                else
                {
                    isRearOnJump = false;
                }
            }

            // One wheel on the ground is enough. isFrontTilted is true when only the front wheel
            // is down.
            if (isFWheelOnGround || isRWheelOnGround)
            {
                if (IsRecoil)
                {
                    IsRecoil = false;
                }
                isFrontTilted = isRWheelOnGround ? false : true;
                isGrounded = true;
                AirBorne = false;
                StartDetection = false;
            }
            else
            {
                // This is scheduled every airborne step. MarkAirBorne sets AirBorne only if the
                // bike is still off the ground 0.4 s later.
                Invoke(nameof(MarkAirBorne), 0.4f);
                // Leaving the ground also clears the placed flags on both WheelTest objects.
                isGrounded = false;
                LWT.IsPlaced = false;
                RWT.IsPlaced = false;
            }
        }

        /// <summary>
        /// Confirms the airborne state only if the bike is still off the ground 0.4 s later.
        /// IsRecoil is set either way.
        /// </summary>
        void MarkAirBorne()
        {
            if (!isGrounded)
            {
                AirBorne = true;
            }
            IsRecoil = true;
        }

        void FixIt()
        {
            rb.drag = originalDrag;
        }

        /// <summary>
        /// Called on every held physics step. Each call restarts the lean tween and starts another
        /// Rotate coroutine, which disables and resets the tween one second later.
        /// </summary>
        void BodyRotation()
        {
            TweenRotation bodyTween = bikeBody.gameObject.GetComponent<TweenRotation>();
            bodyTween.from = new Vector3(0, 0, 0);
            bodyTween.to = new Vector3(-5, 0, 0);
            bodyTween.enabled = true;
            StartCoroutine(Rotate(bodyTween));
        }

        IEnumerator Rotate(TweenRotation bodyTween)
        {
            yield return new WaitForSeconds(1);
            bodyTween.enabled = false;
            bodyTween.ResetToBeginning();
        }

        /// <summary>
        /// On landing, the suspension script is enabled for one second and the body is tweened down
        /// by suspensionStiffness in local Y from where it is now.
        /// </summary>
        void BodyCameFromAbove()
        {
            fWheelSuspension.enabled = true;
            Invoke(nameof(DisableSuspensionScript), 1f);
            TweenPosition bodyPos = bikeBody.gameObject.GetComponent<TweenPosition>();
            bodyPos.enabled = true;
            bodyPos.from = new Vector3(bikeBody.localPosition.x, bikeBody.localPosition.y, bikeBody.localPosition.z);
            bodyPos.to = new Vector3(bikeBody.localPosition.x, bikeBody.localPosition.y - suspensionStiffness, bikeBody.localPosition.z);
            StartCoroutine(Position(bodyPos));
        }

        IEnumerator Position(TweenPosition bodyPos)
        {
            yield return new WaitForSeconds(1);
            bodyPos.ResetToBeginning();
            bodyPos.enabled = false;
        }

        void DisableSuspensionScript()
        {
            fWheelSuspension.enabled = false;
        }

        /// <summary>
        /// The compound assignment changes the field before SetFloat stores it, so the value read
        /// back matches. Torque steps by 100 under the "Torque" key.
        /// </summary>
        public void IncreaseTorque(bool increasing)
        {
            if (increasing)
            {
                PlayerPrefs.SetFloat("Torque", actualTourque += 100);
                actualTourque = PlayerPrefs.GetFloat("Torque");
            }
            else
            {
                PlayerPrefs.SetFloat("Torque", actualTourque -= 100);
                actualTourque = PlayerPrefs.GetFloat("Torque");
            }
        }

        /// <summary>
        /// Same pattern as IncreaseTorque: the pick rate steps by 15 under the "Pick" key.
        /// </summary>
        public void BikePick(bool increasing)
        {
            if (increasing)
            {
                PlayerPrefs.SetFloat("Pick", bikePickValue += 15f);
                bikePickValue = PlayerPrefs.GetFloat("Pick");
            }
            else
            {
                PlayerPrefs.SetFloat("Pick", bikePickValue -= 15);
                bikePickValue = PlayerPrefs.GetFloat("Pick");
            }
        }

        /// <summary>
        /// Same pattern as IncreaseTorque: the speed cap steps by 10 under the "Max" key.
        /// </summary>
        public void BikeMaxSpeed(bool increasing)
        {
            if (increasing)
            {
                PlayerPrefs.SetFloat("Max", velocityThreshold += 10);
                velocityThreshold = PlayerPrefs.GetFloat("Max");
            }
            else
            {
                PlayerPrefs.SetFloat("Max", velocityThreshold -= 10);
                velocityThreshold = PlayerPrefs.GetFloat("Max");
            }
        }
        /// <summary>
        /// Spins both wheel objects about X at velocity * 500 degrees per second.
        /// </summary>
        void MoveTyres(GameObject wheel1, GameObject wheel2)
        {
            wheel1.gameObject.transform.Rotate(new Vector3(velocity * 500, 0, 0) * Time.deltaTime);
            wheel2.gameObject.transform.Rotate(new Vector3(velocity * 500, 0, 0) * Time.deltaTime);
        }

        /// <summary>
        /// Travel is how far each wheel hangs below its collider, minus its radius, as a fraction
        /// of suspension distance; a wheel off the ground counts as 1. With travelL 0.4, travelR
        /// 0.6 and AntiRoll 20000, the force is -4000: the left wheel gets 4000 along its up vector
        /// and the right wheel 4000 against it.
        /// </summary>
        void DoRollBar(WheelCollider WheelL, WheelCollider WheelR)
        {

            WheelHit hit;
            float travelL = 1.0f;
            float travelR = 1.0f;

            bool groundedL = WheelL.GetGroundHit(out hit);
            if (groundedL)
                travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;

            bool groundedR = WheelR.GetGroundHit(out hit);
            if (groundedR)
                travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;

            var antiRollForce = (travelL - travelR) * AntiRoll;

            if (groundedL)
                rb.AddForceAtPosition(WheelL.transform.up * -antiRollForce,
                                       WheelL.transform.position);
            if (groundedR)
                rb.AddForceAtPosition(WheelR.transform.up * antiRollForce,
                                       WheelR.transform.position);

        }

        private void Sound()
        {
            // Pitch rises linearly from 0.7 by 0.022 per unit of speed, so a velocity of 30 gives
            // 1.36.
            Pitch = (0.7f) + (velocity * 2.2f / 100);
            if (GameBase.UserPrefs.soundVolume > 0.5)
            {
                bikeSounds.HighEngine.pitch = Pitch;
            }
        }

        /// <summary>
        /// Groups the bike's audio sources. Toggle_All turns their game objects on or off together
        /// and drops HighEngine to volume 0.1 when turning them on.
        /// </summary>
        [Serializable]
        public class BikeSounds
        {
            public AudioSource IdleEngine;
            public AudioSource LowEngine;
            public AudioSource HighEngine;
            public AudioSource lowCrash;
            public AudioSource HighCrash;
            public AudioSource fuelSound;
            public AudioSource WooshSound;

            public void DisableAll()
            {
                Toggle_All(false);
            }

            public void Toggle_All(bool b)
            {
                Toggle_All_Source(b, IdleEngine, LowEngine, HighEngine, lowCrash, HighCrash, fuelSound, WooshSound);
                if (b)
                {
                    HighEngine.volume = 0.1f;
                }
            }
            public void Toggle_All_Source(bool b, params AudioSource[] sources)
            {
                for (int i = 0; i < sources.Length; i++)
                {
                    sources[i].gameObject.SetActive(b);
                }
            }
        }
    }
}
