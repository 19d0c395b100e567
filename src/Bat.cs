/*
 * Turns the bat's collision with the ball into a scripted shot. Another component sets _shotType,
 * and setBall gives both this bat and its child BatEdge the same ball. On contact, the shot type
 * picks randomized X/Y/Z values, scaled by the bat's multipliers. These are pushed into the ball's
 * Rigidbody with gravity switched on. The ball's isShotPerformed flag is shared with BatEdge, so
 * only the first of the two contacts acts on a delivery. After that, ResetShot clears the per-shot
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;



public class Bat : MonoBehaviour
{
    /// <summary>
    /// Chooses the force branch on the next ball contact and is also read by the child BatEdge.
    /// ResetShot empties it after every shot, so it must be set again before each delivery.
    /// </summary>
    [HideInInspector]
     public string _shotType;

    
    /// <summary>
    /// Scales the four special shots in place of _batPower. A float field starts at 0, so those
    /// shots get zero force until this is assigned.
    /// </summary>
    internal float _specialShotPower;

    public AudioSource _batAudioSource;
    
    /// <summary>
    /// Filled for one shot, passed to AddForce, then zeroed by ResetShot, so they carry nothing
    /// from one shot to the next.
    /// </summary>
    float _shotForceInX;
    float _shotForceInY;
    float _shotForceInZ;
     GameObject _ball;
    [HideInInspector]
    public float _powerIncrease = 1f;
    /// <summary>
    /// Sign applied to Z on the side-dependent shots. At 1 it leaves the values unchanged.
    /// </summary>
    private int _shotDirection = 1;
    public float _batPower = 0.7f;
    /// <summary>
    /// Stacks with _batPower only on the two cover-drive air types. For example, 0.7 × 1.3 = 0.91,
    /// so a Z roll of 1500 becomes 1365.
    /// </summary>
    public float _lofterPowerMultiplier = 1.3f;

    /// <summary>
    /// Must run before any collision, because both OnCollisionEnter methods read _ball.name. The
    /// ball is passed to the first BatEdge found among the children.
    /// </summary>
    public void setBall(GameObject ball)
    {
        _ball = ball;
        GetComponentInChildren<BatEdge>()._ball = ball;
    }
    
    
    private void OnCollisionEnter(Collision other){
        // The ball is matched by name rather than by reference. Because BatEdge sets the same
        // isShotPerformed flag, whichever part touches first owns the shot.
        if (other.transform.name.Equals(_ball.name) && !_ball.GetComponent<Ball>().isShotPerformed){
            // The clip is started only if it isn't already playing, so repeated contacts don't
            // restart it.
            if(!_batAudioSource.isPlaying && !_ball.GetComponent<Ball>().isShotPerformed){
                _batAudioSource.Play();
            }
            // Set before any force is applied, so later collision callbacks from either bat part
            // skip this delivery.
            _ball.GetComponent<Ball>().isShotPerformed = true;
            Debug.Log(_shotType);
            // Each branch hides the ball's collider and draws whole numbers from the int overload
            // of Random.Range (max exclusive) before any float multipliers scale them.
            if(_shotType.Equals("backfootstdrground") || _shotType.Equals("frontfootstground")){                 
                StartCoroutine(HideBallColliderForFewSec());
                _shotForceInX = Random.Range(-2000,-3000)*_batPower;
                _shotForceInY = Random.Range(10,30);
                _shotForceInZ = Random.Range(-100,100);
            }
            else if(_shotType.Equals("backfootsdair") || _shotType.Equals("frontfotsdair")){
                   StartCoroutine(HideBallColliderForFewSec());                                     
                   _shotForceInX = Random.Range(-2500,-3000)*_batPower;
                   _shotForceInY = Random.Range(300,600);
                   _shotForceInZ = Random.Range(900,350);
            }
            else if(_shotType.Equals("sqdriveground")){
                    StartCoroutine(HideBallColliderForFewSec()); 
                    _shotForceInX = Random.Range(600,1050);
                    _shotForceInY = Random.Range(150,80);
                    // Example: a Z roll of 2000 × 0.7 × 1 gives 1400, while X is used unscaled.
                    _shotForceInZ = Random.Range(1800,2500)*_batPower*_shotDirection;
            }
            else if(_shotType.Equals("sqcutground")){
                    StartCoroutine(HideBallColliderForFewSec());
                    _shotForceInX = Random.Range(1200,1050);
                    _shotForceInY = Random.Range(400,200);
                    _shotForceInZ = Random.Range(1000,2000)*_batPower*_shotDirection;
            }
            else if(_shotType.Equals("sqdriveair")){
                    StartCoroutine(HideBallColliderForFewSec());     
                    _shotForceInX = Random.Range(-350,50);
                    _shotForceInY = Random.Range(600,400);
                    _shotForceInZ = Random.Range(500,1000)*_batPower*_shotDirection;
            }
            else if(_shotType.Equals("sqcutair")){
                    StartCoroutine(HideBallColliderForFewSec());
                    // Spin is cleared so only the push below shapes this shot. Random.Range(0,0)
                    // returns 0, so X stays zero.
                    _ball.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
                    _shotForceInX = Random.Range(0,0);
                    _shotForceInY = Random.Range(500,800);
                    _shotForceInZ = Random.Range(1750,1900)*_batPower*_shotDirection;
            }
            else if(_shotType.Equals("frontfootcdground") || _shotType.Equals("backfootcdground")){
                   StartCoroutine(HideBallColliderForFewSec()); 
                    _shotForceInX = Random.Range(-2000,-3000)*_batPower;//ground
                    _shotForceInY = Random.Range(110,75);
                    _shotForceInZ = Random.Range(1000,3000)*_batPower*_shotDirection;
            }
            else if(_shotType.Equals("frontfotcdair") || _shotType.Equals("backfotcdair")){
                    StartCoroutine(HideBallColliderForFewSec());
                    _shotForceInX = Random.Range(-900,-1800)*_batPower*_lofterPowerMultiplier;
                    _shotForceInY = Random.Range(300,750);
                    _shotForceInZ = Random.Range(1000,2000)*_batPower*_lofterPowerMultiplier*_shotDirection;
            }
            else if(_shotType.Equals("frtfotondrivegnd")){
                    StartCoroutine(HideBallColliderForFewSec());                
                    _shotForceInX = Random.Range(-800,-1500)*_batPower;//ground
                    _shotForceInY = Random.Range(150,75);
                    _shotForceInZ = Random.Range(-1000,-2500)*_batPower*_shotDirection;
            }
             else if(_shotType.Equals("slogmidwick")){
                    StartCoroutine(HideBallColliderForFewSec());
                    _shotForceInX = Random.Range(-1600,-2200)*_batPower;
                    _shotForceInY = Random.Range(450,600);  
                    _shotForceInZ = Random.Range(-100,-400)*_batPower*_shotDirection;
            }else if(_shotType.Equals("pulgrnd")){
                    StartCoroutine(HideBallColliderForFewSec());               
                    _shotForceInX = Random.Range(-500,500);  
                    _shotForceInY = Random.Range(200,150)*_powerIncrease;
                    _shotForceInZ = Random.Range(-1000,-2000)*_batPower*_shotDirection;
            }else if(_shotType.Equals("hokair")){
                    StartCoroutine(HideBallColliderForFewSec());               
                    _shotForceInX = Random.Range(500,1000)*_batPower*_powerIncrease;  
                    _shotForceInY = Random.Range(150,75)*_powerIncrease;
                    _shotForceInZ = Random.Range(-500,-200)*_batPower*_powerIncrease*_shotDirection;
            }else if(_shotType.Equals("frntfotflickground")){
                    StartCoroutine(HideBallColliderForFewSec());              
                    _shotForceInX = Random.Range(500,1000)*_batPower;  
                    _shotForceInY = Random.Range(200,75);
                    _shotForceInZ = Random.Range(-250,-50)*_batPower*_shotDirection;
            }else if(_shotType.Equals("frntfotflickair")){
                    StartCoroutine(HideBallColliderForFewSec());             
                    _shotForceInX = Random.Range(500,1000)*_batPower;  
                    _shotForceInY = Random.Range(250,150);
                    _shotForceInZ = Random.Range(-400,-150)*_batPower*_shotDirection;
            }else if(_shotType.Equals("latct")){
                    StartCoroutine(HideBallColliderForFewSec());             
                    _shotForceInX = Random.Range(500,1000)*_batPower;  
                    _shotForceInY = Random.Range(100,75);
                    _shotForceInZ = Random.Range(-40,-10)*_batPower*_shotDirection;
            }
            //special shots
            else if(_shotType.Equals("hcptr")){
                    StartCoroutine(HideBallColliderForFewSec());                
                    _shotForceInX = Random.Range(-2500,-3000)*_specialShotPower;  
                    _shotForceInY = Random.Range(600,800)*_specialShotPower;
                    _shotForceInZ = Random.Range(100,-100)*_specialShotPower;
            }else if(_shotType.Equals("rvswp")){
                    StartCoroutine(HideBallColliderForFewSec());                
                    _shotForceInX = Random.Range(1500,2000)*_specialShotPower;  
                    _shotForceInY = Random.Range(500,750)*_specialShotPower;
                    _shotForceInZ = Random.Range(400,300)*_specialShotPower;
            }else if(_shotType.Equals("switchit")){
                    StartCoroutine(HideBallColliderForFewSec());                
                    _shotForceInX = Random.Range(-100,300)*_specialShotPower;  
                    _shotForceInY = Random.Range(700,850)*_specialShotPower;
                    _shotForceInZ = Random.Range(1500,2000)*_shotDirection*_specialShotPower;
            }else if(_shotType.Equals("dllscop")){
                    StartCoroutine(HideBallColliderForFewSec());                
                    _shotForceInX = Random.Range(1000,1500)*_specialShotPower;  
                    _shotForceInY = Random.Range(500,650)*_specialShotPower;
                    _shotForceInZ = Random.Range(50,-50)*_specialShotPower;
            }else{
                    _shotForceInX = 0;  
                    _shotForceInY = 0;
                    _shotForceInZ = 0;
            }

            // Gravity is enabled only at contact, so before this the ball moves without it.
            _ball.transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
            // Acceleration mode ignores the ball's mass, so these numbers act the same whatever
            // mass the Rigidbody has.
            _ball.GetComponent<Rigidbody>().AddForce(_shotForceInX,_shotForceInY,_shotForceInZ, ForceMode.Acceleration);
            Debug.Log(this.gameObject.name+" x:"+_shotForceInX+" y:"+_shotForceInY+" z:"+_shotForceInZ+" : "+_shotType);
            // Clearing straight away leaves _shotType empty for any later contact until it is set
            // again.
            ResetShot();            
        }       
    }

    /// <summary>
    /// Disables the ball's collider for 0.2 s so it can leave the bat without new contacts.
    /// WaitForSeconds counts scaled time, which ResetShot has already put back to 1.
    /// </summary>
    IEnumerator HideBallColliderForFewSec(){
        _ball.GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(0.2f);
        _ball.GetComponent<Collider>().enabled = true;
    }
    
    /// <summary>
    /// Also puts Time.timeScale back to 1, ending any slowdown set before the shot.
    /// </summary>
    public void ResetShot(){
        Time.timeScale = 1;
        _shotType = string.Empty;            
        _shotForceInX = 0;
        _shotForceInY = 0;
        _shotForceInZ = 0;
        _powerIncrease = 1f;
    }
}
