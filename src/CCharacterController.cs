/*
 * Runs one player-controlled fighter. Update drives a state machine that turns this player's axes
 * and buttons into moveDirection, and FixedUpdate adds gravity and moves the CharacterController
 * by it. Trigger contacts feed the machine: traps set isDead, which the next movement state turns
 * into a death; items fill spellList; a ritual stone with three pieces starts the ritual that
 * switches to daemon mode. getHitByPlayer records the attacker, whose facing and daemon flag set
 * the knockback and whose score changes if this fighter dies soon after. setPlayer has to run
 * after Awake, since it uses the renderer Awake looks up.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterController))]
public class CCharacterController : MonoBehaviour {

    /// <summary>
    /// Seconds after the last hit during which a death still credits the hitter. Past this, the
    /// death scores like one with no hitter, at -3.
    /// </summary>
    private const float LAST_PLAYER_HIT_TOLERANCE = 5f;


    private const float NORMAL_SCALE = 1f;
    private const float DAEMON_SCALE = 2f;

    private const float NORMAL_SPEED = 1f;
    private const float DAEMON_SPEED = .5f; 
    
    private const float NORMAL_GRAVITY_ADJUST = .2f;
    private const float DAEMON_GRAVITY_ADJUST = .2f;

    /// <summary>
    /// Multiplies jumpSpeed at take-off. With jumpSpeed 8, a normal jump starts at 12 upward and a
    /// daemon jump at 15.2.
    /// </summary>
    private const float NORMAL_JUMP_SPEED_ADJUST = 1.5f;
    private const float DAEMON_JUMP_SPEED_ADJUST = 1.9f; 

    private const float DAEMON_DURATION = 10f;
    private const float ATTACK_DURATION = 0.1f;
    /// <summary>
    /// The cooldown clock only runs while not attacking and restarts when an attack ends. A new
    /// attack therefore needs 0.7 s after the previous 0.1 s swing finishes.
    /// </summary>
    private const float ATTACK_COOLDOWN = 0.7f; 
    private const float HITTED_COOLDOWN = 0.5f; 

	/// <summary>
	/// Horizontal knockback speed set on the first frame of a hit; 20 applies when the attacker is
	/// in daemon mode.
	/// </summary>
	private const int HITTED_DISTANCE = 12;
	private const int HITTED_BY_DAEMON_DISTANCE = 20;
	
	private const int STATE_STAND 	= 0;
	private const int STATE_WALK 	= 1;
	private const int STATE_JUMP 	= 2;
	private const int STATE_LANDED 	= 3;
	private const int STATE_FALL 	= 4;
	private const int STATE_DIE 	= 5;
	private const int STATE_HITTED  = 6;
	private const int STATE_SPAWNING = 7;
	private const int STATE_RITUAL    = 8;

	[SerializeField]
	public ParticleSystem particleAttack;
    public ParticleSystem particleSpawn;
    public ParticleSystem particleDie;
    public ParticleSystem playerMarker;

	
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	public string playerNumber = "-1";

	string _buttonJump = "Jump1";
	string _buttonHorizontal = "Horizontal1";
	string _buttonFire = "Fire1";

	/// <summary>
	/// Indexed by color 0 to 3, plus index 4 for the daemon look set at the end of the ritual, so
	/// it needs at least five entries.
	/// </summary>
	public List<Material> _MatArray;

	private Animator _animator;
	private SkinnedMeshRenderer _MeshRenderer;
	
	public int _character;
	public int _color;
	public int _score;

    /// <summary>
    /// Counts up every frame and is zeroed on the first frame of a hit, so it measures seconds
    /// since this fighter was last hit.
    /// </summary>
    private float _lastPlayerHitTime;
    private CCharacterController _lastPlayerHit;

    private CharacterController controller;
	private Vector3 moveDirection = Vector3.zero;

	private Transform _model;

	private Transform _attackHitbox;

	private float speedRatio;
    private float gravityAdjust;
    private float jumpSpeedAdjust;

	private bool _isDaemonMode = false;
	private float _daemonTime = 0.0f;

	/// <summary>
	/// Collected pieces; three of them open the ritual stone. The first is dropped when hit, and
	/// the whole list is cleared on death and on the ritual.
	/// </summary>
	private List<ItemPiece> spellList;

	private bool _flip = false;
	private bool _isAttacking = false;
	public  bool isDead = false;
    private bool _isHittedFirstTime = false;
    private bool _onDieCalculateScore = false;

    private float _attackTimeCooldown;
	private float _attackTime;
	
	private int mState = STATE_STAND;
	private float _timeState;

	/// <summary>
	/// Looks up children by fixed paths, so the prefab must contain witch_mesh, its Witch_body_1
	/// skinned mesh and an AttackHitbox child. The hitbox starts hidden and is shown only during an
	/// attack.
	/// </summary>
	void Awake()
	{
		_model = transform.Find ("witch_mesh");
		_MeshRenderer = transform.Find ("witch_mesh/meshes/Witch_body_1").GetComponent<SkinnedMeshRenderer>();
        _attackHitbox = _model.transform.Find ("AttackHitbox");

		_animator =  GetComponentInChildren<Animator> ();
		
		_attackHitbox = transform.Find ("AttackHitbox");
		_attackHitbox.gameObject.SetActive (false);

        spellList = new List<ItemPiece>();

        speedRatio = NORMAL_SPEED;
        gravityAdjust = NORMAL_GRAVITY_ADJUST;
        jumpSpeedAdjust = NORMAL_JUMP_SPEED_ADJUST;

        controller = GetComponent<CharacterController>();
	}
	
	// Set Player
	public void setPlayer(string playerNumber)
	{
		// Player numbers "1" to "4" pick input names, color and headgear with the same index. Any
		// other value keeps the previous fields and still reapplies them.
		this.playerNumber = playerNumber;

		switch(playerNumber)
		{
			case "1":{
				_buttonJump = "Jump1";
				_buttonHorizontal = "Horizontal1";
				_buttonFire = "Fire1";
				
				_color = 0;
				_character = 0;
				break;
			}
			case "2":{
				_buttonJump = "Jump2";
				_buttonHorizontal = "Horizontal2";
				_buttonFire = "Fire2";
				
				_color = 1;
				_character = 1;

				break;
			}
			case "3":{
				_buttonJump = "Jump3";
				_buttonHorizontal = "Horizontal3";
				_buttonFire = "Fire3";
				
				_color = 2;
				_character = 2;

				break;
			}
			case "4":{
				_buttonJump = "Jump4";
				_buttonHorizontal = "Horizontal4";
				_buttonFire = "Fire4";
				
				_color = 3;
				_character = 3;

				break;
			}
		}

		setMaterial (_color);
		setHead(_character);
        setColorMarker(_color);
	}

    /// <summary>
    /// Tints the marker particles to match the body color index; indices outside 0 to 3 leave the
    /// marker unchanged.
    /// </summary>
    private void setColorMarker(int aColor)
    {
        switch(aColor)
        {
            case 0:
                playerMarker.startColor = Color.red;
                break;
            case 1:
                playerMarker.startColor = Color.green;
                break;
            case 2:
			    playerMarker.startColor = Color.yellow;
                break;
            case 3:
                playerMarker.startColor = Color.cyan;
                break;
        }
		

    }
	
	//Change the color given one integer representing the color. 0=Red,1=Green,2=Yellow,3=Cyan
	private void setMaterial(int aType)
	{
		// Index 4 is only used for the daemon form.
		_MeshRenderer.material = _MatArray [aType];
	}
	
	// Change the head acessory given one integer 
	private void setHead(int aType)
	{
		// Shows exactly the headgear whose index matches aType and hides the other four; aType 4
		// shows HeadGear_005, which the daemon form uses.
		transform.Find ("witch_mesh/meshes/HeadGear_001").gameObject.SetActive (this.checkHead(aType,0));
		transform.Find ("witch_mesh/meshes/HeadGear_002").gameObject.SetActive(this.checkHead(aType,1));
		transform.Find ("witch_mesh/meshes/HeadGear_003").gameObject.SetActive(this.checkHead(aType,2));
		transform.Find ("witch_mesh/meshes/HeadGear_004").gameObject.SetActive(this.checkHead(aType,3));
		transform.Find ("witch_mesh/meshes/HeadGear_005").gameObject.SetActive(this.checkHead(aType,4));
	}
	
	private bool checkHead(int aType, int aHead)
	{
		return aType == aHead ? true : false;
	}

	private void checkAttack()
	{
		// Fire starts an attack only if none is running and at least ATTACK_COOLDOWN seconds have
		// built up since the last one ended.
		if(!_isAttacking && _attackTimeCooldown >= ATTACK_COOLDOWN && Input.GetButtonDown(_buttonFire))
		{
			startAttack();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// The speed input follows the current stick, while yspeed and flying reflect moveDirection
		// and the state from before this frame's transitions.
		_animator.SetFloat ("speed", Mathf.Abs (getXMovement ()));
		_animator.SetFloat ("yspeed", normalizeYSpeed ());
		_animator.SetBool("flying", isFlying());

		controller = GetComponent<CharacterController>();

		// Both clocks advance before the switch, and setState zeroes _timeState, so each state
		// sees the seconds spent in it.
		_timeState += Time.deltaTime;
        _lastPlayerHitTime += Time.deltaTime;
		
		switch(mState)
		{
			case STATE_STAND:
			{
				// move runs before any transition, so horizontal speed follows the stick even on
				// the frame the state changes.
				move();
				
				if (isDead)
				{
					setState(STATE_DIE);
					return;
				}

				this.checkAttack();

                // Jump sets the upward speed once. FixedUpdate then lowers it each step until it
                // turns negative and STATE_JUMP hands over to falling.
                if (Input.GetButtonDown(_buttonJump))
				{
                    moveDirection.y = jumpSpeed * jumpSpeedAdjust;
                    setState(STATE_JUMP);
                    return;
				}

				if (getXMovement() != 0)
				{
					setState(STATE_WALK);
					return;
				}

				// Vertical speed is zeroed so a fall off a ledge starts from rest instead of
				// keeping whatever vertical speed was left.
				if (!controller.isGrounded)
				{
					moveDirection.y = 0;
					setState(STATE_FALL);
					return;
				}
				
				
				break;
			}
				
			case STATE_WALK:
			{
				move();
				
				if (isDead)
				{
                    setState(STATE_DIE);
                    return;
				}
				
				if (!controller.isGrounded)
				{
					moveDirection.y = 0;
					setState(STATE_FALL);
					return;
				}

				this.checkAttack();

				if (Input.GetButtonDown(_buttonJump))
				{
                    moveDirection.y = jumpSpeed * jumpSpeedAdjust;
                    setState(STATE_JUMP);
                    return;
				}

				if (getXMovement() == 0)
				{
					setState(STATE_STAND);
					return;
				}

				break;
				
			}
				
			case STATE_JUMP:
			{
				move();
				
				if (isDead)
				{
                    setState(STATE_DIE);
                    return;
				}
				
				if (moveDirection.y < 0)
				{
					setState(STATE_FALL);
					return;
				}

				this.checkAttack();

				break;
			}
			
			case STATE_FALL:
			{
				move ();
				
				if (isDead)
				{
                    setState(STATE_DIE);
                    return;
				}

				if (controller.isGrounded)
				{
					setState(STATE_STAND);
					return;
				}

				this.checkAttack();

				break;
			}
			
			case STATE_LANDED:
			{
				move ();
				
				if (isDead)
                    setState(STATE_DIE);
				
				setState(STATE_WALK);
				
				break;
			}
			
			case STATE_DIE:
			{
                moveDirection.y = 0;

                // Scores are settled once per death; the flag is reset only when the fighter
                // respawns.
                if (!_onDieCalculateScore)
                {
                    _onDieCalculateScore = true;

                    // Example: hit 3 s ago by a normal fighter while normal, this fighter loses 1
                    // and the hitter gains 2. A daemon hitter, checked first, gains 4; a daemon
                    // victim gives the hitter 5. With no hitter or an older hit, the loss is 3.
                    if (_lastPlayerHitTime <= LAST_PLAYER_HIT_TOLERANCE)
                    {
                        if (_lastPlayerHit == null)
                        {
                            _score -= 3;
                        }
                        else if (_lastPlayerHit._isDaemonMode)
                        {
                            _score -= 2;
                            _lastPlayerHit._score += 4;
                        }
                        else if (_isDaemonMode)
                        {
                            _score -= 2;
                            _lastPlayerHit._score += 5;
                        }
                        else
                        {
                            _score -= 1;
                            _lastPlayerHit._score += 2;
                        }
                    }
                    else
                    {
                        _score -= 3;
                    }

                    // Clearing the hitter means a later death scores against nobody unless someone
                    // hits again.
                    _lastPlayerHit = null;
                    CGameManager.instance.playerWasKilled();
                }

				// Pieces are discarded on every dying frame, so none carry over to the respawn.
				spellList.Clear();

				// Respawn comes after DEAD_TIME and ends this fighter's demon form only, so another
				// fighter's demon keeps blocking pickups. Without a game manager the fighter stays dead.
				if (_timeState >= CGameConstant.DEAD_TIME)
				{
                    if (_isDaemonMode)
                        this.setDaemonOff();
					
					if (CGameManager.instance != null)
					{
                        _onDieCalculateScore = false;
						transform.position = CGameManager.instance.getSpawnPos();
						                                    
						setState(STATE_SPAWNING);
						return;
					}
				}

				break;
			}

			case STATE_HITTED:
			{
				// The knockback set on the first frame lasts HITTED_COOLDOWN seconds, since move
				// is not called here. isDead is not checked until the fighter is back in
				// STATE_FALL.
				if (_timeState >= HITTED_COOLDOWN)
				{
					this.setState(STATE_FALL);
					return;
				}
				else if (this._isHittedFirstTime)
				{
					_isHittedFirstTime = false;
                    _lastPlayerHitTime = 0f;

                    // A hit drops the oldest piece at the fighter's position, enabled again and
                    // reset with setState(0).
                    if (this.spellList.Count > 0)
                    {
                        ItemPiece spell = this.spellList[0];

                        spell.gameObject.SetActive(true);

                        spell.setState(0);
                        spell.transform.position = this.transform.position;
                        spell.transform.forward = new Vector3(0, 1, 0);
                        
                        this.spellList.RemoveAt(0);
                    }
					
                    // Knockback follows the attacker's facing, so a flipped attacker, facing left,
                    // pushes this fighter toward negative x. Example: a normal attacker facing
                    // right gives +12, a daemon one +20.
                    if (_lastPlayerHit.isFlipped())
                    {
                        if (_lastPlayerHit._isDaemonMode)
                            moveDirection.x = -HITTED_BY_DAEMON_DISTANCE;
                        else
                            moveDirection.x = -HITTED_DISTANCE;
                    }
                    else
                    {
                        if (_lastPlayerHit._isDaemonMode)
                            moveDirection.x = HITTED_BY_DAEMON_DISTANCE;
                        else
                            moveDirection.x = HITTED_DISTANCE; 
                    }					
				}
				
				break;
			}

            case STATE_SPAWNING:
            {
                // Spawning lasts a single frame; entering it already cleared isDead and restarted
                // the spawn particles.
                setState(STATE_FALL);

                return;
            }

            case STATE_RITUAL:
            {
                // Over 0.5 s the blend shape weight and scale grow together: at 0.25 s the value
                // is 0.5, giving weight 50 and scale 1.5. Both Lerps clamp, so the last frame ends
                // at weight 100 and scale 2 before the daemon look and stats are applied.
                float value = _timeState / 0.5f;

                _MeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(0, 100, value));
                transform.localScale =  Vector3.Lerp(new Vector3(NORMAL_SCALE, NORMAL_SCALE, NORMAL_SCALE), new Vector3(DAEMON_SCALE, DAEMON_SCALE, DAEMON_SCALE), value);
                if (_timeState >= 0.5f)
                {
                    this.setMaterial(4);
                    this.setHead(4);

                    this.makeRitual();
                    this.setState(STATE_WALK);
                }
                break;
            }
		}

		// The hitbox stays active until ATTACK_DURATION has built up. The check comes before the
		// increment, so the attack ends on the first frame after 0.1 s is reached.
		if (_isAttacking)
		{
			if (_attackTime >= ATTACK_DURATION)
			{
				stopAttack();
			}
			else
			{
				_attackTime += Time.deltaTime;
			}
		}

        else
        {
		    _attackTimeCooldown += Time.deltaTime;
        }
		
		// Daemon mode ends after DAEMON_DURATION seconds on its own clock, or earlier when the
		// fighter respawns.
		if (_isDaemonMode) 
		{
			_daemonTime += Time.deltaTime;
			
			if (_daemonTime >= DAEMON_DURATION)
			{
				setDaemonOff();		
			}
		}

		CGameManager.instance.updateItems();
		
		_render ();
		
	}

	void FixedUpdate()
	{
		// Gravity is applied every physics step, and gravityAdjust is an extra fixed amount per
		// step. For example, gravity 20 with a 0.02 s step removes 0.6 from the vertical speed
		// each step.
		moveDirection = transform.TransformDirection(moveDirection);
		moveDirection.y -= gravity * Time.deltaTime + gravityAdjust;
		
		controller.Move(moveDirection * Time.deltaTime);
	}

	/// <summary>
	/// Undoes the ritual and reports to the game manager that no daemon remains. It restores the
	/// blend shape and scale, the player's own material and headgear, and normal movement
	/// multipliers.
	/// </summary>
	void setDaemonOff()
	{
		_daemonTime = 0;
		_isDaemonMode = false;
		_MeshRenderer.SetBlendShapeWeight(0, 0);
		transform.localScale = new Vector3(NORMAL_SCALE, NORMAL_SCALE, NORMAL_SCALE);
		setMaterial(this._color);
		setHead(this._character);
		
		speedRatio = NORMAL_SPEED;
        gravityAdjust = NORMAL_GRAVITY_ADJUST;
        jumpSpeedAdjust = NORMAL_JUMP_SPEED_ADJUST;

        CGameManager.instance.setNoOtherDaemon(true);
	}

	public bool isFlipped(){
		return _flip;
	}

	private float getXMovement()
	{
		float AxisX = Input.GetAxisRaw (_buttonHorizontal);

		// Readings beyond ±0.8 round to ±1 and everything else counts as 0, e.g. 0.9 gives 1 and
		// 0.5 gives 0.
		if (AxisX > 0.8 || AxisX < -0.8) {
			return Mathf.Round(AxisX);
		}
		return 0;
	}

    public int getScore()
    {
		return _score;
    }

	void OnTriggerEnter(Collider aObject)
	{
		if (aObject.transform != null)
		{
			if (aObject.transform.tag == CGameConstant.TAG_TRAP)
			{
				// Only flags the death; the movement states turn it into STATE_DIE on their next
				// Update.
				if (mState != STATE_DIE)
				{
					isDead = true;
				}
			}
			else if (aObject.gameObject.tag == "Item")
			{
				if (!_isDaemonMode)
				{
					ItemPiece item = aObject.GetComponent<ItemPiece>();
					
                    // Only pieces in state 1 can be picked up, and none while in daemon mode.
                    if (item.mState == 1)
					{
						FxManager.instance.soundFxCollectItem();
						// With three pieces already held, the item is still taken off the field
						// and reported to the manager but not stored. The trigger path therefore
						// never holds more than three.
						if (spellList.Count > 2)
						{
							aObject.gameObject.SetActive(false);
							CGameManager.instance.addItem(item,this);
						}
						else
						{
							spellList.Add(item);
							aObject.gameObject.SetActive(false);
							CGameManager.instance.addItem(item,this);
						}
					}
				}
			}
			else if (aObject.gameObject.tag == "RitualStone" && this.checkItemsCollected() && CGameManager.instance.NoOtherDaemon())
			{
                // The ritual needs three pieces and no daemon anywhere; otherwise touching the
                // stone does nothing.
                FxManager.instance.soundBgFastFight();				
				FxManager.instance.soundFxMakeRitual();
                setState(STATE_RITUAL);
			}
		}
	}

	private void move()
	{
        // Horizontal speed is stick direction times speed times the current ratio: 6 normally and
        // 3 in daemon mode, with the default speed.
        moveDirection.x = getXMovement();
        moveDirection.x *= speed * speedRatio;
	}

	private void startAttack()
	{
		_isAttacking = true;
        _animator.SetTrigger("attack");

		_attackHitbox.gameObject.SetActive(true);	

        particleAttack.Stop();
        particleAttack.Play();
	}

	private void stopAttack()
	{
		_isAttacking = false;
		_attackTime = 0;
        _attackTimeCooldown = 0;

		_attackHitbox.gameObject.SetActive(false);
	}

    public void getHitByPlayer(CCharacterController player)
    {
        // A fighter in the ritual has given up its pieces already, so a hit cannot stop it.
        if (mState == STATE_RITUAL)
            return;

        _isHittedFirstTime = true;
        _lastPlayerHit = player;
        setState(STATE_HITTED);
    }

    private void setState(int aState)
	{
		// Every transition restarts the state clock; the branches below only reset motion or play
		// effects on entry.
		_timeState = 0;
		mState = aState;
		
		if (aState == STATE_STAND)
		{
		  moveDirection.y = 0;
		  moveDirection.x = 0;
		}
		else if (aState == STATE_WALK)
		{
		   moveDirection.y = 0;
		}
		else if (aState == STATE_JUMP)
		{
			FxManager.instance.soundFxJump();
			
		}
		else if (aState == STATE_FALL)
		{

		}
		else if (aState == STATE_LANDED)
		{

		}
		else if (aState == STATE_DIE)
		{

			particleDie.Stop();
			particleDie.Play();

			
			FxManager.instance.soundFxDie();

			Camera.main.GetComponent<FollowCharacters>().shakeFrames = 30;
			Camera.main.GetComponent<FollowCharacters>().shakeCicleLength = 2; ;
			Camera.main.GetComponent<FollowCharacters>().shakeIntensity = .8f;

			moveDirection.x = 0;
			moveDirection.y = 0;
		}
        else if (aState == STATE_SPAWNING)
        {
			particleDie.Stop();
			
			particleSpawn.Stop();
			particleSpawn.Play();

			// Clearing isDead here lets the respawned fighter leave death handling and be killed
			// again later.
			isDead = false;

        }
        else if (aState == STATE_HITTED)
        {
            moveDirection.y = 0;
        }

        else if (aState == STATE_RITUAL)
        {
			// Pieces are spent as the ritual starts, and the fighter stands still while it
			// transforms.
			spellList.Clear();

            moveDirection.x = 0;
            moveDirection.y = 0;
        }
		
	}

	private void _render()
	{
		// Facing updates only while moving, so with x at 0 the last facing and hitbox side stay.
		// Moving left sets _flip, turns the model to 0 degrees and puts the hitbox at local x -1.
		if (moveDirection.x < 0)
		{
			_flip = true;
			
			float angle = 0;
			_model.transform.rotation = Quaternion.Euler(new Vector3(0,angle,0));
            _attackHitbox.localPosition = new Vector3(-1f, .46f, 0);

		}
		else if (moveDirection.x > 0)
		{
			_flip = false;

			float angle = 180;
			_model.transform.rotation = Quaternion.Euler(new Vector3(0,angle,0));
            _attackHitbox.localPosition = new Vector3(1f, .46f, 0);
		}
	}

    /// <summary>
    /// Unlike the trigger pickup, this adds the item without checking the three-piece limit.
    /// </summary>
    public void addItem(ItemPiece item)
    {
        Debug.Log("Item added!!");
        spellList.Add(item);
		CGameManager.instance.addItem(item, this);

    }

    public bool checkItemsCollected()
    {
        return spellList.Count >= 3;
    }

    public int getCountItems()
    {
        return spellList.Count;
    }

	private float normalizeYSpeed()
	{
		// Gives the animator a direction rather than a speed: the vertical part of the unit move
		// vector, from -1 for straight down to 1 for straight up.
		return Vector3.Normalize(moveDirection).y;
	}

	private bool isFlying()
	{
		if (mState == STATE_JUMP || mState == STATE_FALL) 
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Switches to daemon stats and tells the manager a daemon exists, which keeps other fighters
    /// from starting a ritual until setDaemonOff runs.
    /// </summary>
    public void makeRitual()
    {
        spellList.Clear();

        speedRatio = DAEMON_SPEED;
        gravityAdjust = DAEMON_GRAVITY_ADJUST;
        jumpSpeedAdjust = DAEMON_JUMP_SPEED_ADJUST;

        _isDaemonMode = true;

        CGameManager.instance.setNoOtherDaemon(false);
    }
}
