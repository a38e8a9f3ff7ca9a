/*
 * Drives the player ball. Awake loads the coin total and chosen skin, and Start shows that skin.
 * Update pushes the rigidbody only while GamePlayManager.startGame is true: one leftward launch,
 * then steering with the arrow keys. Collisions are sorted by tag: blocks add score, coins add to
 * the saved total, a green obstacle switches on a steady sideways push, "end" finishes through
 * scoreFunc, and any other tag ends the run. Level unlocking reads the index GamePlayManager
 * saved, so the two classes share state through PlayerPrefs and static flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
public class boll : MonoBehaviour
{

    public GameObject[] balls;

    /// <summary>
    /// Static, so GamePlayManager.Ball_Select sets it without a reference and the value persists
    /// across scene loads.
    /// </summary>
    public static int ball_number;

    public int cointsValue;

    Vector3 dir;

    public float speed;
    public Text coinsValue;
    public Text coinsValueFinal;

    public Image gameOverpanel;

    public Text bestScoreText;
    public Text currentScoreText;

    int score;
    int bestScore;
    Rigidbody rb;
    public Joystick joystick;

    public GameObject coins_Start;
    public GameObject coins_end;

    public GameObject GreenObs;
    int forceValue;
    public float obsForce;



    bool gameOver = false;
    bool starter;
    // Set on a crash; camera_controller clears it when it starts the burst.
    public bool hit;

    private void Awake()
    {
        if (!PlayerPrefs.HasKey("totalCoins"))
        {
            PlayerPrefs.SetInt("totalCoins", 0);
        }
        else
        {
            // When the key is missing, cointsValue keeps its inspector value.
            cointsValue = PlayerPrefs.GetInt("totalCoins");
         

        }
        if (!PlayerPrefs.HasKey("balls"))
        {
            PlayerPrefs.SetInt("balls", 0);
        }
        else
        {
            ball_number = PlayerPrefs.GetInt("balls");
        }
       
       
    }
   

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Any inspector value for speed is replaced here; it sizes both the launch push and
        // steering.
        speed = 500f;
        score = 0;
        bestScore = 0;
        starter = false;
        ballShifter(ball_number);
    }

    /// <summary>
    /// Every skin is hidden and then only index ball_ is shown; an index outside balls throws.
    /// </summary>
    public void ballShifter(int ball_)
    {
        for ( int i = 0;i < balls.Length; i++)
        {
            balls[i].SetActive(false);
        }
        balls[ball_].SetActive(true);
    }
    public void NewLevel()
    {
        starter = false;
        
        // FreezeAll holds the ball at its reset position until Update sees startGame and clears
        // the constraints.
        rb.constraints = RigidbodyConstraints.FreezeAll;
    }

    void Update()
    {
      

        // Reread every frame so the best-score checks on collision compare against the saved
        // value.
        if (PlayerPrefs.HasKey("bestScore"))
        {

            bestScore = PlayerPrefs.GetInt("bestScore");

        }

        if (GamePlayManager.startGame)
        {

            // starter limits the launch to once per start; NewLevel, reaching the end and crashing
            // all clear it.
            if (!starter)
            {
                rb.constraints = RigidbodyConstraints.None;
                rb.AddForce(Vector3.left * speed);
                starter = true;
            }

            if (Input.GetKey("right"))
            {
                rb.AddForce(transform.right * speed);

               
            }

            if (Input.GetKey("left"))
            {
                rb.AddForce(transform.right * -speed);

               
            }

            // While GreenObs is active the push is applied every frame toward negative x, so its
            // total grows with frame rate.
            if (GreenObs.gameObject.activeSelf)
            {
                rb.AddForce(Vector3.right * -obsForce);


            }


        }

        else
        {
            // Zeroing velocity each frame while not started keeps the ball from drifting.
            rb.velocity = Vector3.zero;
        }
                   
        
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("block"))
        {
            Destroy(col.gameObject);
            score += 10;
           
        }

        else if (col.gameObject.CompareTag("obstacle"))
        {
            col.gameObject.SetActive(false);
        }

        else if (col.gameObject.CompareTag("obstacle_green"))
        {
            // The green obstacle stays visible, but with colliders off it cannot be hit again.
            col.gameObject.GetComponent<Collider>().enabled = false;
            col.gameObject.GetComponent<BoxCollider>().enabled = false;
            GreenObs.gameObject.SetActive(true);
        }
        else if (col.gameObject.CompareTag("coin"))
        {
            Destroy(col.gameObject);
            cointsValue += 1;
            // Saved at once, so collected coins are kept even if the run ends in a crash.
            PlayerPrefs.SetInt("totalCoins", cointsValue);
            coins_Start.SetActive(false);
            coins_end.SetActive(true);

        }
       
        else if (col.gameObject.CompareTag("end"))
        {
            starter = false;
            GamePlayManager.startGame = false;
            // Only a higher score is saved; the bestScore field picks it up on the next Update.
            if (score > bestScore)
            {
                PlayerPrefs.SetInt("bestScore", score);
            }
            scoreFunc();
            
        }
        else
        {
           
            // Any tag not matched above counts as a crash.
            starter = false;
            hit = true;
            GamePlayManager.startGame = false;
            if (score > bestScore)
            {
                PlayerPrefs.SetInt("bestScore", score);
            }
            gameOverpanel.gameObject.SetActive(true);
           
            coinsValue.text = "COINS : " + cointsValue;
            coinsValueFinal.text = cointsValue.ToString();
        }
    }

    public void scoreFunc()
    {

        gameOverpanel.gameObject.SetActive(true);
        currentScoreText.text = "" + score;
        bestScoreText.text = "BEST SCORE: " + bestScore;
        // Every level is played in one scene: the finished level is the one GamePlayManager saved.
        int currentLevel = PlayerPrefs.GetInt("currentlevel");
        // The level count comes from the GamePlayManager on the object tagged "GM".
        int levelCount = GameObject.FindGameObjectWithTag("GM").GetComponent<GamePlayManager>().levels.Length;
        // With five levels and levelunlocked 2, finishing index 1 raises it to 3, while finishing
        // index 0 changes nothing.
        if (PlayerPrefs.GetInt("levelunlocked") < levelCount)
        {
            // Unlocks the next level only when the highest unlocked level is finished.
            if ((PlayerPrefs.GetInt("levelunlocked") == currentLevel + 1))
            {
                PlayerPrefs.SetInt("levelunlocked", PlayerPrefs.GetInt("levelunlocked") + 1);
            }
        }

        if (levelCount - 1 <= currentLevel)
        {
            // Finishing the last level returns to scene 0.
            SceneManager.LoadScene(0);
        }

        coinsValue.text = "COINS : " + cointsValue;
        coinsValueFinal.text = cointsValue.ToString();
        // Reset only after the score is shown, so the next level starts from 0.
        score = 0;

        bestScoreText.text = "BEST SCORE: " + bestScore;
    }

}
