/*
 * Drives one catapult stone through a shot: a step counter in Update checks the firing group's
 * ammunition, launches the stone, and later destroys it. While the stone is in flight, it moves
 * along a parabola over the horizontal distance to the target. Near the target, a blast hits the
 * colliders within 3.5 units. Friendly and enemy soldiers are thrown by physics, enemy counters in
 * enm_Ctl_AI and op_soldier are updated, and a wall takes damage only if no soldier was hit first.
 * Callers set vShootFrom and vShootTargetNext, then set iShootStep to 0 to start a shot.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Flytoushiqi : MonoBehaviour
{
	/// <summary>
	/// Pitch in degrees at launch; the stone tilts from -rotateX at launch to +rotateX on landing,
	/// and a value of 0 or less turns tilting off.
	/// </summary>
	public float rotateX = 30f;

	/// <summary>
	/// Peak height of the arc above the straight line from start to target, reached at half the
	/// horizontal distance.
	/// </summary>
	public float height = 18f;

	/// <summary>
	/// Shot state: 0 checks ammo, 1 launches, 2 runs a 5 second timer, 3 idles, 10 waits 2 seconds
	/// and then destroys the stone, and -100 means there was no ammo.
	/// </summary>
	public int iShootStep = 3;

	public string sHitTarget = "";

	private float fcount;

	/// <summary>
	/// Horizontal units per second; Start always overwrites it with 20.
	/// </summary>
	public float speed;

	private Vector3 _startPos;

	private Vector3 _stopPos;

	private Vector3 _curPos;

	/// <summary>
	/// Yaw in degrees measured from +z toward +x, so SetNextStep moves x by its sine and z by its
	/// cosine.
	/// </summary>
	private float _angleToStop;

	private float _startHeight;

	private float _stopHeight;

	private bool _isFiring;

	/// <summary>
	/// Horizontal (xz) distance only; height is handled separately by the arc formula.
	/// </summary>
	private float _totalDistance;

	private float _curDistance;

	private Vector3 _curRotation;

	private Vector3 _curstart;

	public GameObject tg;

	private Vector3 vShootTarget;

	public Vector3 vShootTargetNext;

	public Vector3 vShootFrom;

	private Ray rays;

	private bool bhitsd;

	/// <summary>
	/// -1 means not yet resolved; Update fills it once from the parent's name.
	/// </summary>
	private int iGroupIndex = -1;

	private GameObject gbBoomEffect;

	private float fFlyTime;

	private AudioSource m_AudioSource;

	private GameObject gbrenshu;

	private GameObject gbtpHp;

	private GameObject gbtpHpEnm;

	private GameObject gbrenshuenm;

	private float fdelCount;

	private float freLoadCount;

	/// <summary>
	/// Number of enemies flung at the camera during this shot, capped by iFlyTocamMax.
	/// </summary>
	private int iFlyTocam;

	private int iFlyTocamMax;

	private void Start()
	{
		speed = 20f;
		gbBoomEffect = InitFightMap.gbBoomEffect;
		m_AudioSource = GetComponent<AudioSource>();
		vShootTarget = vShootTargetNext;
		gbtpHp = InitFightMap.HpCenter;
		gbtpHpEnm = InitFightMap.enmHpCenter;
		iFlyTocam = 0;
	}

	private void Update()
	{
		if (iShootStep == 10)
		{
			fdelCount += Time.deltaTime;
			if (fdelCount > 2f)
			{
				fdelCount = 0f;
				DestroyImmediate(gameObject);
			}
			return;
		}
		if (iShootStep == 0)
		{
			if (iGroupIndex == -1)
			{
				// The parent's name must have a number after its first underscore; that number is
				// offset by op_soldier.iTsjGroupFrom to index op_soldier.sGroupState.
				string[] subName = transform.parent.name.Split('_');
				iGroupIndex = int.Parse(subName[1]);
				iGroupIndex = op_soldier.iTsjGroupFrom + iGroupIndex;
			}
			if (op_soldier.sGroupState[iGroupIndex].iArrowCountMax >= 0f)
			{
				// The target is copied only at launch, so changing vShootTargetNext mid-flight has
				// no effect on this shot.
				vShootTarget = vShootTargetNext;
				bhitsd = false;
				iShootStep = 1;
				if (!m_AudioSource.isPlaying)
				{
					m_AudioSource.clip = (AudioClip)Resources.Load("audio/toushiche_0", typeof(AudioClip));
					m_AudioSource.Play();
				}
			}
			else
			{
				GameObject textObj = Instantiate(op_soldier.fly_tip_text);
				textObj.transform.SetParent(op_soldier.canvas.transform);
				textObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
				textObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, 0f, 0f);
				textObj.GetComponent<Text>().text = "弹药不足!";
				TextMovedByDOTween textMovedByDOTween = textObj.GetComponent<TextMovedByDOTween>();
				textMovedByDOTween.fcount = 1f;
				textMovedByDOTween.fShowTime = 1f;
				m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
				m_AudioSource.Play();
				iShootStep = -100;
			}
		}
		// Steps 1 and 2 are separate ifs rather than else branches, so a shot that passes the ammo
		// check launches within the same frame.
		if (iShootStep == 1)
		{
			fFlyTime = 0f;
			Fire(vShootFrom, vShootTarget);
			iShootStep = 2;
		}
		if (iShootStep == 2)
		{
			fFlyTime += Time.deltaTime;
			fcount += Time.deltaTime;
			if (fcount > 5f)
			{
				fcount = 0f;
				iShootStep = 3;
			}
		}
		// Flight runs on its own flag, independent of the step timer, so landing can switch the
		// step to 10 before or after the 5 second timer sets it to 3.
		if (_isFiring)
		{
			UpdateArrow();
		}
	}

	public void Fire(Vector3 start, Vector3 stop)
	{
		_startPos = start;
		_stopPos = stop;
		_angleToStop = GetAngleToStop(start, stop);
		_startHeight = start.y;
		_stopHeight = stop.y;
		_curDistance = 0f;
		Vector3 vDelta = _stopPos - _startPos;
		// Only x and z count, so a steep drop does not lengthen the flight.
		_totalDistance = Mathf.Sqrt(vDelta.x * vDelta.x + vDelta.z * vDelta.z);
		transform.position = start;
		_curPos = start;
		Vector3 eulerAngles = transform.eulerAngles;
		if (rotateX > 0f)
		{
			eulerAngles.x = 0f - rotateX;
		}
		eulerAngles.y = _angleToStop;
		transform.eulerAngles = eulerAngles;
		_curRotation = eulerAngles;
		iFlyTocam = 0;
		// Integer Random.Range excludes its upper bound, so 1 to 3 enemies per shot can be flung
		// toward the camera.
		iFlyTocamMax = UnityEngine.Random.Range(1, 4);
		_isFiring = true;
	}

	private float GetAngleToStop(Vector3 startPos, Vector3 stopPos)
	{
		stopPos.x -= startPos.x;
		stopPos.z -= startPos.z;
		float fOffset = 0f;
		if (stopPos.x == 0f && stopPos.z == 0f)
		{
			return 0f;
		}
		if (stopPos.x > 0f && stopPos.z > 0f)
		{
			fOffset = 0f;
		}
		else
		{
			if (stopPos.x > 0f && stopPos.z == 0f)
			{
				return 90f;
			}
			if (stopPos.x > 0f && stopPos.z < 0f)
			{
				fOffset = 180f;
			}
			else
			{
				if (stopPos.x == 0f && stopPos.z < 0f)
				{
					return 180f;
				}
				if (stopPos.x < 0f && stopPos.z < 0f)
				{
					fOffset = -180f;
				}
				else
				{
					if (stopPos.x < 0f && stopPos.z == 0f)
					{
						return -90f;
					}
					if (stopPos.x < 0f && stopPos.z > 0f)
					{
						fOffset = 0f;
					}
				}
			}
		}
		// The atan result is converted to degrees and offset by quadrant; for example, dx=1 and
		// dz=-1 gives -45+180=135, and dx=-1 and dz=-1 gives 45-180=-135. When dx is 0 and dz is
		// positive, the offset stays at 0, giving 0.
		return Mathf.Atan(stopPos.x / stopPos.z) * 57.29578f + fOffset;
	}

	private void SetNextStep()
	{
		float fSin = Mathf.Sin(_angleToStop * Mathf.Deg2Rad);
		float fCos = Mathf.Cos(_angleToStop * Mathf.Deg2Rad);
		float fStep = speed * Time.deltaTime;
		_curPos.x += fSin * fStep;
		_curPos.z += fCos * fStep;
		_curDistance += fStep;
		float fHalf = _totalDistance / 2f;
		// Scale factor equal to height/(T/2)^2; with T=20 and height=18 it is 0.18, so at d=10 the
		// term 0.18*(-100+200) adds exactly 18, and at d=0 or d=T it adds 0.
		float fScale = 1f / (-fHalf * (fHalf - _totalDistance) / height);
		float fT = _curDistance / _totalDistance;
		// Straight-line interpolation between the start and stop heights, on top of which the
		// parabola is added.
		float fY = fT * (_stopHeight - _startHeight) + _startHeight;
		fY += fScale * (-(_curDistance * _curDistance) + _totalDistance * _curDistance);
		_curPos.y = fY;
		transform.position = _curPos;
		if (rotateX > 0f)
		{
			// With t running from 0 to 1, the pitch runs from -rotateX through 0 at midflight to
			// +rotateX.
			_curRotation.x = 0f - rotateX * (1f + -2f * fT);
			transform.eulerAngles = _curRotation;
		}
	}

	private bool IsArrived()
	{
		return _curDistance >= _totalDistance;
	}

	private void UpdateArrow()
	{
		SetNextStep();
		float fDis = Vector3.Distance(vShootTarget, transform.position);
		// A hit counts once the stone is within 2 units of the target point, not on landing or
		// collision.
		if (fDis < 2f)
		{
			print("发生了碰撞--------------" + fDis);
			gbBoomEffect.transform.position = vShootTarget;
			gbBoomEffect.GetComponent<ParticleSystem>().Play();
			float explosionRadius = 3.5f;
			Vector3 position = transform.position;
			// The force origin is the stone's position lowered to y=2, so bodies are pushed
			// outward from near ground level.
			position.y = 2f;
			foreach (Collider collider in Physics.OverlapSphere(vShootTarget, explosionRadius))
			{
				// Enemy names also contain "Soldier", so the "enm" exclusion keeps them out of
				// this friendly branch.
				if (collider.name.IndexOf("Soldier") != -1 && collider.name.IndexOf("enm") == -1)
				{
					GameObject fireEffect = Instantiate(InitFightMap.FireballMissileFire);
					fireEffect.transform.SetParent(collider.transform);
					fireEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
					Destroy(collider.gameObject.GetComponent<NavMeshAgent>());
					collider.gameObject.AddComponent<Rigidbody>();
					collider.GetComponent<Rigidbody>().AddExplosionForce(1200f, position, explosionRadius);
					Navsoldier sd = collider.gameObject.GetComponent<Navsoldier>();
					if (sd)
					{
						sd.bBoomTodie = true;
						sd.m_vBoomPos = position;
					}
					ShakeCamera.statShake = true;
					bhitsd = true;
				}
				if (collider.name.IndexOf("enmSoldier") != -1)
				{
					GameObject fireEffect = Instantiate(InitFightMap.FireballMissileFire);
					fireEffect.transform.SetParent(collider.transform);
					fireEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
					int iEnmGroup = -1;
					Navsoldier_enm sdEnm = collider.gameObject.GetComponent<Navsoldier_enm>();
					if (sdEnm)
					{
						sdEnm.bBoomTodie = true;
						sdEnm.m_vBoomPos = position;
						iEnmGroup = sdEnm.iGroupIndex;
					}
					bool bTrans = false;
					// Enemies in a group whose status is "trans" keep their agent and are not
					// counted as kills.
					if (iEnmGroup != -1 && enm_Ctl_AI.sGroupState[iEnmGroup].sStrStatus == "trans")
					{
						bTrans = true;
					}
					if (!bTrans)
					{
						Destroy(collider.gameObject.GetComponent<NavMeshAgent>());
						if (collider.gameObject.GetComponent<Rigidbody>() == null)
						{
							collider.gameObject.AddComponent<Rigidbody>();
						}
						if (iFlyTocam < iFlyTocamMax)
						{
							iFlyTocam++;
							Vector3 vToCam = Camera.main.transform.position - collider.gameObject.transform.position;
							vToCam.Normalize();
							collider.transform.rotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));
							float fCamDis = Vector3.Distance(Camera.main.transform.position, collider.gameObject.transform.position);
							// The body is sent straight toward the main camera at a random speed
							// between the distance minus 10 and the distance plus 160.
							collider.GetComponent<Rigidbody>().velocity = vToCam * UnityEngine.Random.Range(fCamDis - 10f, fCamDis + 160f);
						}
						else
						{
							collider.GetComponent<Rigidbody>().AddExplosionForce(1200f, position, explosionRadius);
						}
						enm_Ctl_AI.m_iSdenmCount--;
						enm_Ctl_AI.iSceneSDCount--;
						op_soldier.m_iSdKillCount++;
						bhitsd = true;
					}
				}
				// Because bhitsd is set by any soldier hit earlier in this collider array, a wall
				// is damaged only if it comes before every soldier hit, and then only one wall per
				// blast.
				if (collider.name.IndexOf("wall_dis") != -1 && !bhitsd)
				{
					fightWall wall = collider.gameObject.GetComponent<fightWall>();
					wall.gameObject.SendMessage("SubHp", 100);
					wall.statShake = false;
					InitFightMap.FX_Explosion_wall.transform.position = collider.transform.position;
					InitFightMap.FX_Explosion_wall.GetComponent<ParticleSystem>().Play();
					ShakeCamera.statShake = true;
					bhitsd = true;
				}
			}
			if (bhitsd)
			{
				m_AudioSource.clip = (AudioClip)Resources.Load("audio/toushiqi_jizhong", typeof(AudioClip));
				m_AudioSource.Play();
			}
			ShakeCamera.statShake = true;
			_curDistance = _totalDistance;
		}
		if (IsArrived())
		{
			iShootStep = 10;
			// The stone is parked far away instead of destroyed; step 10 destroys it two seconds
			// later.
			transform.position = new Vector3(10000f, -10f, 0f);
			_isFiring = false;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
	}
}
