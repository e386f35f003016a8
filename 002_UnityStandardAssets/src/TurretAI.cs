using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretAI : MonoBehaviour
{
	public string targetTag;
	public float scanRadius;
	public float rotationSpeed;
	public float thinkCooldownTime = 0.3f;
	public string playerTag = "Player";
	private Transform targetTransform;
	private float targetDistance;
	private Vector3 directionToTarget;
	private GameObject target;
	private GameObject forceField;
	private bool lookingForTarget;
	private bool canSeeCoolDown;
	private bool canSeeTarget;
	private bool setTargetPosCoolDown;
	private NavMeshAgent navMeshAgent;
	private Transform weaponPlatform;
	private Transform playerTransform;
	private ArrayList shooters = new ArrayList();
	private float angelToShoot = 20f;
	private int weaponNum = 1;
	/// <summary>
	/// Raycasts hit only layers 0 and 8.
	/// </summary>
	private int layerMask = 1 << 8 | 1 << 0;

	// OnEnable: encontra o transform do player, faz o componente FORCE FILD piscar, pega componente NAV MESH AGENT e desliga NAV MESH AGENT se estiver ligado.
	private void OnEnable()
	{
		this.playerTransform = GameObject.Find("Player").transform;
		this.weaponPlatform = this.transform.FindChild("WeaponPlatform");
		this.forceField = this.transform.FindChild("ForceField").gameObject;
		if (this.forceField != null)
		{
			// Switching off then on restarts the force field's OnEnable behaviour.
			this.forceField.gameObject.SetActive(false);
			this.forceField.gameObject.SetActive(true);
		}
		this.navMeshAgent = this.gameObject.GetComponent<NavMeshAgent>();
		if (this.navMeshAgent.enabled)
		{
			this.navMeshAgent.enabled = false;
		}
		this.activateWeapon(this.weaponNum);
		this.targetTransform = null;
		this.lookingForTarget = false;
		// canSeeCoolDown is cleared here because OnDisable stops its coroutine before it can reset
		// it.
		this.canSeeCoolDown = false;
		this.canSeeTarget = false;
		this.setTargetPosCoolDown = false;
	}

	// OnDisable: desliga NAV MESH AGENT o zera diferentes variaveis e para todos os coroutines
	private void OnDisable()
	{
		if (this.navMeshAgent.enabled)
		{
			this.navMeshAgent.enabled = false;
		}
		this.targetTransform = null;
		this.lookingForTarget = false;
		this.canSeeTarget = false;
		this.setTargetPosCoolDown = false;
		StopAllCoroutines();
	}

	// Update: Se o target detectado inativo /nulo / nao eh visivel para o tiro e roda o scaneamento, 
	// se ele eh visivel rode o rotatation na direcao do target e verifica se ele esta bem prox e se o angula esta ok para atirar
	private void Update()
	{
		// Short-circuit keeps canSee from running on a null or inactive target.
		if ((this.targetTransform == null) || (this.targetTransform.gameObject.activeSelf == false) || !this.canSee(this.targetTransform.position))
		{
			this.startFire(false);

			// Started every frame, but lookingForTarget makes extra copies exit at once, so one
			// search runs per thinkCooldownTime.
			StartCoroutine(this.lookForNewTarget());
			// Scans at a fifth of the tracking speed.
			transform.RotateAround(transform.position, transform.up, Time.deltaTime * rotationSpeed / 5);	//roda o scaneamento
		}

		else
		{
			Vector3 relativePos = (this.targetTransform.position - this.transform.position).normalized;

			//	recebe quaternio de pra onde olhar
			var lookToRot = Quaternion.LookRotation(relativePos);

			//  pega angulo do quaternio atual e o quaternio de onde tem que olhar e divide pela velocidade de rotação
			float angle_to_target = Quaternion.Angle(this.transform.rotation, lookToRot);
			// Seconds needed to turn the whole angle at rotationSpeed degrees per second. Example:
			// 40 degrees at 80 per second gives 0.5 s, and at 60 fps t is about 0.033. At 0
			// degrees this divides by zero, giving infinity, which Min clamps to 1.
			float waitTime = angle_to_target / this.rotationSpeed; 

			//	no caso de angulos proximos,  Time.deltaTime / waitTime retorna >1 e  Slerp lerpa para outro lado
			float t = Mathf.Min(1, Time.deltaTime / waitTime);

			//    middle = retorna o resultado da rotacao
			var middle = Quaternion.Slerp(this.transform.rotation, lookToRot, t);

			//    rotaciona
			this.transform.rotation = middle;

			if (Mathf.Abs(angle_to_target) < angelToShoot)
				this.startFire(true);
			else
				this.startFire(false);
		}
		if (this.playerTransform != null)
		{
			// The player position is captured now and applied after the wait; setTargetPosCoolDown
			// keeps one copy running.
			StartCoroutine(this.setTargetPosCour(this.playerTransform.position));
		}
	}

	// setTargetPosCour: configura novo target destination do nevmesh
	private IEnumerator setTargetPosCour(Vector3 destination)
	{
		if (!this.setTargetPosCoolDown)
		{
			this.setTargetPosCoolDown = true;
			float stwaitTime;
			if (!this.navMeshAgent.enabled)
			{
				// With the agent off the wait starts at 0.1, so the first destination comes
				// sooner; the agent is switched on only here.
				stwaitTime = 0.1f;
			}
			else
			{
				stwaitTime = 0f;
			}
			while (stwaitTime < this.thinkCooldownTime)
			{
				stwaitTime += Time.deltaTime;
				yield return 0;
			}
			if (!this.navMeshAgent.enabled)
			{
				this.navMeshAgent.enabled = true;
			}
			this.navMeshAgent.SetDestination(destination);
			this.setTargetPosCoolDown = false;
		}
	}

	// lookForNewTarget: cria um coroutine que espera o tempo de 'ThinkCooldown' e depois Localiza um TARGET valido pra torreta e guarda o transform dele em 'targetTransform'
	private IEnumerator lookForNewTarget()
	{
		if (!this.lookingForTarget)
		{
			this.lookingForTarget = true;
			float waitTime = 0f;
			while (waitTime < this.thinkCooldownTime)
			{
				waitTime += Time.deltaTime;
				yield return 0;
			}
			this.targetTransform = this.findNewTarget();
			this.lookingForTarget = false;
		}
	}

	// findNewTarget: busca por TARGETS validos no jogo com a tag 'targetTag', retorna o transform do lvl mais alto do TARGET
	private Transform findNewTarget()
	{
		// 100 is both a range cap and the "nothing found" marker: targets 100 or more away are
		// never picked, even inside scanRadius.
		this.targetDistance = 100f;
		foreach (GameObject candidate in GameObject.FindGameObjectsWithTag(this.targetTag))
		{
			if (Vector3.Distance(candidate.transform.position, this.transform.position) < this.scanRadius)
			{
				float distance = Vector3.Distance(candidate.transform.position, this.transform.position);
				if (distance < this.targetDistance)
				{
					this.targetDistance = distance;
					this.target = candidate;
				}
			}
		}
		return (this.targetDistance >= 100f) ? null : this.target.transform.root;
	}

	// canSeeCour: Espera o tempo necessario pra verificar se o target eh visivel(pelo meno n tem obstaculo na frente)
	private IEnumerator canSeeCour()
	{
		if (!this.canSeeCoolDown)
		{
			this.canSeeCoolDown = true;
			float stwaitTime = 0f;
			while (stwaitTime < this.thinkCooldownTime)
			{
				stwaitTime += Time.deltaTime;
				yield return 0;
			}
			this.canSeeCoolDown = false;
		}
	}

	// canSee: retorna booleano validando se o target tah visivel(pelo meno n tem obstaculo na frente)
	private bool canSee(Vector3 targetPosition)
	{
		// Casts at most once per thinkCooldownTime; in between the cached result is returned.
		if (!this.canSeeCoolDown)
		{
			RaycastHit raycastHit;
			Vector3 dirToTarget = targetPosition - this.transform.position;
			if (Physics.Raycast(this.transform.position, dirToTarget, out raycastHit, 100f, this.layerMask))
			{
				// Visible only if the first hit on layers 0 or 8 has a root at exactly the target
				// position, which is why findNewTarget returns the root.
				if (raycastHit.transform.root.position == targetPosition)
				{
					this.canSeeTarget = true;
				}
				else
				{
					this.canSeeTarget = false;
				}
			}
			else
			{
				this.canSeeTarget = false;
			}
			StartCoroutine(this.canSeeCour());
		}
		return this.canSeeTarget;
	}

	// startFire: faz o player atirar caso o bool fire seja verdadeiro
	private void startFire(bool fire)
	{
		foreach (Shooter shooter in this.shooters)
		{
			if (fire)
			{
				shooter.StartFire();
			}
			else
			{
				shooter.StopFire();
			}
		}
	}

	// activateWeapon: reseta todas as armas e ativa uma especifica
	private void activateWeapon(int weaponNum)
	{
		this.shooters.Clear();
		foreach (Transform child in this.weaponPlatform)
		{
			if (child.name.StartsWith("Weapon_"))
			{
				child.gameObject.SetActive(false);
			}
			// A matching child is first deactivated by the check above, then reactivated here.
			if (child.name == "Weapon_" + weaponNum)
			{
				child.gameObject.SetActive(true);
				this.shooters.Add(child.gameObject.GetComponent<Shooter>());
			}
		}
	}
}
