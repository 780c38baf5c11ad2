using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    private int MAX_JUMPS = 3; // the maximum number of jumps a player can have at a time
    float numJumpsLeft; // current number of jumps left
    private float JUMP_HEIGHT = 10.0f; // controls max height on jumping
    private float GRAVITY_ELASTICITY = 0.4f; //controls elasticity on gravity to the ground
    private float FALL_FAST_SPEED = 30.0f; // controls fall fast speed
    private float LR_SENSITIVITY = 0.3f; // controls left & right speed
    private float LR_FRICTION = 0.4f; // controls left & right friction

    private Vector3 velocity; // no series need for x position
    private Vector3 acceleration; // no series need for x position

    public Text jumpText;

    
    private void Start()
    {
        numJumpsLeft = MAX_JUMPS;
        velocity = new Vector3(x:0f,y:0f,z:getStartSpeed());
        acceleration = new Vector3(x:0f,y:getBaseGravity(),z:0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        // provide reference to character controller game object 
        CharacterController playerCharacterController =
                    GetComponent<CharacterController>();
        
        // player inputs for left, right and jump
        getPlayerMovement();

        // provide set amount for movement (delta-time unity) & add to player movement
        playerCharacterController.Move(velocity * Time.deltaTime);
        
        // move velocity based on acceleration always
        velocity += acceleration * Time.deltaTime;
        

        if (getChallengeIfInfinite(num: 7)) // the gravity of the player reacts differently during
        // clouds 
        {
            acceleration.y = getBaseGravity()*1.4f + Mathf.Pow(f:GRAVITY_ELASTICITY, 
                                    p:Time.deltaTime)*(acceleration.y - getBaseGravity()*1.4f);
        }
        else
        {
            acceleration.y = getBaseGravity() + Mathf.Pow(f:GRAVITY_ELASTICITY, 
                                    p:Time.deltaTime)*(acceleration.y - getBaseGravity());
        }

        
        // when player touches the floor
        if (playerCharacterController.isGrounded){
            
            numJumpsLeft = MAX_JUMPS; // reset jumps left to maximum 
            velocity.y = 0f; // reset velocity

        }
        jumpText.text = "JUMPS: " + numJumpsLeft;
    }

    private void getPlayerMovement()
    {
        // player input movement
        if (playerInputJump() && numJumpsLeft > 0f){
            numJumpsLeft -= 1f;
            velocity.y += JUMP_HEIGHT;
        }

           if (playerInputLeft()){
                    velocity += new Vector3(x:-1.0f*LR_SENSITIVITY,y:0f,z:0f);
           } else if (!getChallengeIfInfinite(4)){ // Keeps the man still under the sticky challenge

                velocity.x *= Mathf.Pow(f:LR_FRICTION,p:Time.deltaTime);
           }

            if (playerInputRight()){
                    velocity += new Vector3(x:LR_SENSITIVITY,y:0f,z:0f);
            } else if (!getChallengeIfInfinite(4)){

                velocity.x *= Mathf.Pow(f:LR_FRICTION,p:Time.deltaTime);
            }
        // Falling Fast
            if (playerInputDown()){
                velocity += new Vector3(x:0f,
                                        y:-1.0f*FALL_FAST_SPEED*Time.deltaTime,
                                        z:0f);
            }
    }

    // input from the player for controlling the game
    private bool playerInputJump()
    {
        return Input.GetKeyDown(key:KeyCode.W) || Input.GetKeyDown(key:KeyCode.UpArrow);
    }

    private bool playerInputLeft()
    {
        return Input.GetKey(key:KeyCode.A) || Input.GetKey(key:KeyCode.LeftArrow);

    }

    private bool playerInputRight()
    {
        return Input.GetKey(key:KeyCode.D) || Input.GetKey(key:KeyCode.RightArrow);
    }

    private bool playerInputDown()
    {
        return Input.GetKey(key:KeyCode.S) || Input.GetKey(key:KeyCode.DownArrow);
    }

    private bool getChallengeIfInfinite(int num)
    {
        InfiniteLevelGenerator levelGen = (InfiniteLevelGenerator)GetComponent(type:typeof(InfiniteLevelGenerator));

        if (levelGen != null){
            return levelGen.getChallenge(num: num);
        }
        return false;
    }

    private float getStartSpeed()
    {
        InfiniteLevelGenerator levelGenInf = (InfiniteLevelGenerator)GetComponent(type:typeof(InfiniteLevelGenerator));

        if (levelGenInf != null){
            return levelGenInf.getStartSpeed();
        }

        LevelGenerator levelGenTutorial = (LevelGenerator)GetComponent(type:typeof(LevelGenerator));
        
        if (levelGenTutorial != null){
            return levelGenTutorial.getStartSpeed();
        }
        return 0f;
    }

    public float getBaseGravity()
    {
        InfiniteLevelGenerator levelGenInf = (InfiniteLevelGenerator)GetComponent(type:typeof(InfiniteLevelGenerator));

        if (levelGenInf != null){
            return levelGenInf.getBaseGravity();
        }

        LevelGenerator levelGenTutorial = (LevelGenerator)GetComponent(type:typeof(LevelGenerator));
        
        if (levelGenTutorial != null){
            return levelGenTutorial.getBaseGravity();
        }
        return 0f;
    }

    public float getSpeed(){
        return velocity.z;
    }

    public float getAcc(){
        return acceleration.z;
    }

    public void giveExtraJump(){
        numJumpsLeft += 1f;
    }
}
