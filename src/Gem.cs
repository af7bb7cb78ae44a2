using UnityEngine;

public class Gem : MonoBehaviour {
    public int TotalGems;
    /// <summary>
    /// This static count is shared by all gems and reset to zero on every scene load.
    /// </summary>
    public static int gemsTotal;
    private Transform _target;
    [HideInInspector]
    public Transform target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            isAttracted = _target != null;
        }
    }
    Rigidbody2D body;
    bool isAttracted;
    float currentSpeed;
    float attractionForce = 20;
    float maxSpeed = 50;
    float acceleration = 10;

    void OnLevelLoaded(UnityEngine.SceneManagement.Scene s, UnityEngine.SceneManagement.LoadSceneMode m) {
        // Each gem subscribes, so this reset runs once per living gem, which gives the same result
        // every time.
        gemsTotal = 0;
    }
    void Awake() {

        // Awake adds to the manager's count before Start, so its total is ready for any Start that
        // reads it.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelLoaded;
        if (Manager.MasterGame != null) {
          
            Manager.MasterGame.gemsTotal++;
        }
    }

    void OnDestroy() {
        // Unsubscribing stops a destroyed gem from staying in the static sceneLoaded event.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void Start () {
        // This counts separately from the game manager's total, in Start: a loaded scene's gems
        // are awake before the scene-loaded reset.
        gemsTotal++;
        transform.rotation = Quaternion.identity;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isAttracted)
        {
            currentSpeed = Mathf.Clamp(currentSpeed + Time.deltaTime * acceleration, 0, maxSpeed);
            // This assumes StartAttraction has already created the body before a target was set.
            body.velocity = (target.position - transform.position).normalized * currentSpeed;
        }
    }
    //ajoute la gemme a lobjet ManagerLevel
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && Manager.MasterGame != null) {

            // The whole object is passed to the manager, unlike coins, which pass the component.
            Manager.MasterGame.ajoutGem(this.gameObject);
        }
    }
    public void UpdateCoinCount()
    {
        // Counts every Gem in the scene, including ones in the middle of being attracted.
        TotalGems = FindObjectsOfType<Gem>().Length;
    }
    public void StartAttraction(Transform t) {
        if (body == null) {
            body = gameObject.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
        }
        target = t;
        body.isKinematic = false;
    }
}
