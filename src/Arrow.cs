/*
 * Runs one arrow as a state machine in which assigning state applies that state's entry effects
 * (layer, velocity, sort order, icon, collider, sound, counters) and Update advances the timed
 * states. A released arrow flies along its own up axis and becomes Missed once it passes the
 * bounds tagged TopBound, LeftBound or RightBound. From Icon it waits showIconTime, then Returning
 * moves it to the position ArrowContainer gives, and it ends Idle. A parachute-hit counter feeds
 * two achievements.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public enum ArrowState {NONE,Idle,OnBallista,Released,Hit,Icon,Returning,Missed,Lost};
	
	public float arrowSpeed = 20.0f;
	public float showIconTime = 0.5f;
	public float returnTime = 0.8f;
	/// <summary>
	/// Both timers count down in Update, from showIconTime and returnTime respectively.
	/// </summary>
	float showIconTimer,returnTimer;
	Vector3 returnTarget;
	AudioSource audioSource;
	/// <summary>
	/// Parachutes hit since the last reset; cleared on entering Icon, Hit, Missed or Lost.
	/// </summary>
	int parachuteCount;
	
	Rigidbody2D rb;
	GameObject arrowIcon;
	SpriteRenderer sprite;
	Transform topBound,leftBound,rightBound;
	
	ArrowState _state;
	/// <summary>
	/// The setter runs its entry effects on every assignment, even when the value is unchanged;
	/// NONE and other unlisted values only store the field.
	/// </summary>
	public ArrowState state {
		set {
			_state = value;
			switch (value) {
			case ArrowState.Released:
				gameObject.layer = LayerMask.NameToLayer("Default");
				// Speed follows the current rotation: with the default 20 and no rotation the
				// arrow moves straight up at 20 units per second.
				rb.velocity = transform.up * arrowSpeed;
				
				//ouvidos
				if (!topBound) topBound = GameObject.FindGameObjectWithTag("TopBound").transform;
				// The bounds are found by tag on the first release and then cached for the checks
				// in Update.
				if (!leftBound) leftBound = GameObject.FindGameObjectWithTag("LeftBound").transform;
				if (!rightBound) rightBound = GameObject.FindGameObjectWithTag("RightBound").transform;
				
				//colisor
				GetComponent<BoxCollider2D>().enabled = true;
				
				//profundidade
				sprite.sortingOrder = 50;
				break;
			case ArrowState.Icon:
				//colisor e física
				gameObject.layer = LayerMask.NameToLayer("Ignore");
				ArrowContainer.instance.ReturnArrow(gameObject); //condição para retorno da própria flecha não ir pilha abaixo
				rb.velocity = Vector2.zero;
				transform.rotation = Quaternion.identity;
				
				//temporizador
				showIconTimer = showIconTime;
				
				//ícone
				arrowIcon.SetActive(true);
				// Hides the arrow's own sprite and collider so only the child icon is visible and
				// nothing can be hit.
				sprite.enabled = false;			
				GetComponent<BoxCollider2D>().enabled = false;
				
				//animação
				iTween.PunchScale(gameObject,Vector3.one*1.2f,showIconTime);
				
				//som
				if (AudioManager.instance.soundIsActive) audioSource.Play();
				
				//Green Head
				parachuteCount = 0;
				break;
			// The return target is read once on entry, so it does not follow a position that
			// changes later.
			case ArrowState.Returning:
				//temporizador
				returnTimer = returnTime;
				
				//posição para onde voltar
				returnTarget = ArrowContainer.instance.GetMyArrowPosition(gameObject);
				break;
			// OnBallista and Idle apply the same entry effects.
			case ArrowState.OnBallista:
				//ícone
				arrowIcon.SetActive(false);
				sprite.enabled = true;
				
				//profundidade
				sprite.sortingOrder = -10;
				
				//colisor e física
				gameObject.layer = LayerMask.NameToLayer("Ignore");
				rb.velocity = Vector2.zero;
				transform.rotation = Quaternion.identity;	
				break;
			case ArrowState.Idle:
				//ícone
				arrowIcon.SetActive(false);
				sprite.enabled = true;
				
				//profundidade
				sprite.sortingOrder = -10;
				
				//colisor e física
				gameObject.layer = LayerMask.NameToLayer("Ignore");
				rb.velocity = Vector2.zero;
				transform.rotation = Quaternion.identity;	
				break;
			case ArrowState.Hit:
				//colisor
				gameObject.layer = LayerMask.NameToLayer("Ignore");
				
				//profundidade
				sprite.sortingOrder = 0;
				
				//física
				rb.velocity = Vector2.zero;
				
				//som
				if (AudioManager.instance.soundIsActive) audioSource.Play();
				
				//Green Head
				parachuteCount = 0;
				
				//Killing Spree
				GameManager.instance.killingSpree = 0;
				break;
			case ArrowState.Missed:
				//física
				rb.velocity = Vector2.zero;
				
				//visual
				gameObject.SetActive(false);
				
				// Missed passes true and Lost passes false to MissArrow; Lost also keeps the
				// killing spree.
				ArrowContainer.instance.MissArrow(gameObject, true);
				
				//Green Head
				parachuteCount = 0;
				
				//Killing Spree
				GameManager.instance.killingSpree = 0;
				break;
			case ArrowState.Lost:
				//física
				rb.velocity = Vector2.zero;
				
				//visual
				gameObject.SetActive(false);
				
				ArrowContainer.instance.MissArrow(gameObject,false);
				
				//Green Head
				parachuteCount = 0;
				break;
			}
		}
		get { return _state; }
	}
	/// <summary>
	/// Components must be cached before state is set to Idle, because the setter uses arrowIcon,
	/// sprite and rb; the first child must be the icon object.
	/// </summary>
	void Awake () {
		audioSource = GetComponent<AudioSource>();
		
		sprite = GetComponent<SpriteRenderer>();
		
		rb = GetComponent<Rigidbody2D>();
		
		arrowIcon = transform.GetChild(0).gameObject;
		
		state = ArrowState.Idle;
	}

	void Update () {
		switch (state) {
		case ArrowState.Icon:
			showIconTimer -= Time.deltaTime;
			if (showIconTimer <= 0) state = ArrowState.Returning;
			break;
		
		case ArrowState.Returning:
			returnTimer -= Time.deltaTime;
			// The factor is the elapsed fraction: with returnTime 0.8, after 0.4 s it is 0.5.
			// Lerping from the current position each frame closes in faster than linear, and the
			// factor reaches 1 as the timer runs out, landing on the target.
			transform.position = Vector3.Lerp(transform.position,returnTarget,(returnTime-returnTimer)/returnTime);
			if (returnTimer <= 0) state = ArrowState.Idle;
			break;

		case ArrowState.Released:
			// Only the top, left and right bounds are checked; nothing ends flight below.
			if (transform.position.y > topBound.position.y || transform.position.x < leftBound.position.x || transform.position.x > rightBound.position.x) Miss();
			break;
		}
	}
	void Miss() {
		// Guarded so only a released arrow can become Missed.
		if (state == ArrowState.Released) state = ArrowState.Missed;
	}
	public void Reset() {
		transform.rotation = Quaternion.identity;
		state = ArrowState.Idle;
	}
	public void HitParachute() {
		parachuteCount++;
		// The third and every later parachute hit call UnlockAchievement.
		if (parachuteCount >= 3) AchievementManager.instance.UnlockAchievement("ThreeParachutes");
	}
	public void Headshot() {
		// Counts as a combination only if at least one parachute was hit since the counter was
		// last cleared.
		if (parachuteCount > 0) AchievementManager.instance.UnlockAchievement("ParachuteAndKill");
	}
}
