/*
 * Base component for sprites that walk horizontally under player input. setup caches the object's
 * components and the shared Total_keysCheck, and a subclass then calls checkMove and
 * checkToHorizontal from its fixed step. checkMove eases the rigidbody's x velocity toward a
 * target while horizontalKey is outside a dead zone, and stops it otherwise. checkToHorizontal
 * flips the sprite to face the input.
 */
using UnityEngine;

public class Total_moveObj : MonoBehaviour
{   
    [Header("基础数值")]
    private float moveSpeed;    
    private float velocityX;
    private int moveDirection = 1;
    /// <summary>
    /// Dead zone for horizontalKey. Only x is read, so input between -0.2 and 0.2 counts as none.
    /// </summary>
    private Vector2 inputOffset = new Vector2(0.2f, 0.2f);    
    public bool canMove;
    public bool isMoving;   
    public float speed = 16;     
    public float AccelerateTime = 1.2f;//加速时间
    public float DecelerateTime = 10.5f;//减速时间
    [Header("链接参数")]
    public Rigidbody2D   rigidBody;
    public Total_keysCheck keys;
    public BoxCollider2D boxCollider;
    public SpriteRenderer spriteRenderer;
    public Animator      animator;
    public Transform     transformon;
    private float globalDeltaTime;

    /// <summary>
    /// Must run before checkMove or checkToHorizontal, since both read fields assigned here. The
    /// scene needs an object tagged keyChecks.
    /// </summary>
    public void setup(){
        transformon = transform;
        rigidBody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        boxCollider = GetComponent<BoxCollider2D>();
        keys = GameObject.FindGameObjectWithTag("keyChecks").GetComponent<Total_keysCheck>();
    }
    public void checkMove(){
        globalDeltaTime = Time.fixedDeltaTime;
        if (canMove){            
            isMoving = true;
            if (keys.horizontalKey > inputOffset.x){
                // The target is speed * fixedDeltaTime * 50: with speed 16 and a 0.02 step, 16 *
                // 0.02 * 50 = 16. Once the velocity reaches the target, no more easing is applied.
                if (rigidBody.velocity.x < speed * globalDeltaTime * 50){
                    // SmoothDamp keeps its state in velocityX, so it must run every fixed step
                    // with the same ref field to ease correctly.
                    moveSpeed = Mathf.SmoothDamp(rigidBody.velocity.x,speed * globalDeltaTime * 50, ref velocityX, AccelerateTime);
                    rigidBody.velocity = new Vector2(moveSpeed, rigidBody.velocity.y);
                }                
            }else if (keys.horizontalKey < inputOffset.x * -1){
                if (rigidBody.velocity.x > speed * globalDeltaTime * 50 * -1){
                    moveSpeed = Mathf.SmoothDamp(rigidBody.velocity.x,(speed * globalDeltaTime * 50) * -1, ref velocityX, AccelerateTime);
                    rigidBody.velocity = new Vector2(moveSpeed, rigidBody.velocity.y);
                    
                }              
            }else{
                // Inside the dead zone, horizontal velocity drops to 0 at once while vertical
                // velocity is kept.
                rigidBody.velocity = new Vector2(0, rigidBody.velocity.y);
                isMoving = false;
            }
        }
    }
    /// <summary>
    /// Rightward input gives moveDirection -1 and flipX true, and leftward gives 1 and flipX false.
    /// At zero input the last facing is kept. While canMove is false the sprite resets to
    /// unflipped.
    /// </summary>
    public void checkToHorizontal(){
        if (canMove){
            if (keys.horizontalKey > 0){
                moveDirection = -1;
            }
            if (keys.horizontalKey < 0){
                moveDirection = 1;
            }
            if (keys.horizontalKey != 0){
                if (moveDirection == 1)
                    spriteRenderer.flipX = false;
                else
                    spriteRenderer.flipX = true;
            }
        }else{
            moveDirection = 1;
            spriteRenderer.flipX = false;
        }
    }    
    /// <summary>
    /// Writes localPosition, so the value is relative to the parent transform.
    /// </summary>
    public void setPositionOn(Vector2 ps){
        transformon.localPosition = ps;
    }
}
