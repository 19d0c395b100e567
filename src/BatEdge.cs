/*
 * Handles ball contacts on the bat's edge as weaker shots. The shot type and _powerIncrease are
 * read from the Bat on the parent object, and the isShotPerformed flag is shared with that Bat, so
 * only the first contact acts. Unlike Bat, an edge hit also starts the ball's fielder activation
 * coroutine. The force is applied in a mass-dependent mode.
 */
using UnityEngine;

public class BatEdge : MonoBehaviour
{
    /// <summary>
    /// Assigned by Bat.setBall and compared by name on each collision.
    /// </summary>
    public GameObject _ball;
    float _shotForceInX;
    float _shotForceInY;
    float _shotForceInZ;

    string _shotType;
    private float _powerIncrease;
    private void OnCollisionEnter(Collision other){
        
        if(other.transform.name.Equals(_ball.name) && !_ball.GetComponent<Ball>().isShotPerformed){
            _ball.GetComponent<Ball>().isShotPerformed = true;
            // The coroutine runs on this BatEdge, so its lifetime is tied to this component rather
            // than to the ball.
            StartCoroutine(_ball.GetComponent<Ball>().StartActivateFielders());
            // Requires a Bat component on the direct parent, or this lookup fails.
            _shotType=this.transform.parent.GetComponent<Bat>()._shotType;
            
            Debug.Log("Shot Type Eddge  "+_shotType);
            _powerIncrease=this.transform.parent.GetComponent<Bat>()._powerIncrease;
            // Covers fewer types than Bat, with one case per name. Any type not listed here,
            // including all special shots, falls to default. No _batPower or _shotDirection is
            // applied.
            switch(_shotType){
                case "sqcutground":
                         _shotForceInX = Random.Range(-50,75);
                         _shotForceInY = Random.Range(280,400);
                         _shotForceInZ = Random.Range(500,900);
                break;
                case "sqcutair":
                         _shotForceInX = Random.Range(0,75);
                         _shotForceInY = Random.Range(380,550);
                         _shotForceInZ = Random.Range(600,700);
                break;

                // For hokair and pulgrnd, Y (and for hokair, Z) is scaled by the parent's
                // _powerIncrease. For example, a Y roll of 300 with 1.5 gives 450.
                case "hokair":
                         _shotForceInX = Random.Range(500,700);
                         _shotForceInY = Random.Range(230,500)*_powerIncrease;
                         _shotForceInZ = Random.Range(-400,-530)*_powerIncrease;
                break;
                 case "pulgrnd":
                         _shotForceInX = Random.Range(-250,-100);
                         _shotForceInY = Random.Range(100,250)*_powerIncrease;
                         _shotForceInZ = Random.Range(-200,-400);
                break;
                 case "sqdriveground":
                         _shotForceInX = Random.Range(-45,-25);
                         _shotForceInY = Random.Range(100,200);
                         _shotForceInZ = Random.Range(600,900);
                         
                break;
                 case "sqdriveair":
                         _shotForceInX = Random.Range(-45,-25);
                         _shotForceInY = Random.Range(380,750);
                         _shotForceInZ = Random.Range(1300,800);
                break;
                 case "frontfotcdair":
                         _shotForceInX = Random.Range(-700,-400);
                         _shotForceInY = Random.Range(380,850);
                         _shotForceInZ = Random.Range(700,1200);
                break;
                 case "backfotcdair":
                         _shotForceInX = Random.Range(-600,-700);
                         _shotForceInY = Random.Range(380,850);
                         _shotForceInZ = Random.Range(600,1000);
                break;
                 case "frontfootcdground":
                         _shotForceInX = Random.Range(-600,-380); 
                         _shotForceInY = Random.Range(50,90);
                         _shotForceInZ = Random.Range(700,1200);
                break;
                 case "backfootcdground":
                         _shotForceInX = Random.Range(-650,-140);
                         _shotForceInY = Random.Range(50,90);
                         _shotForceInZ = Random.Range(600,1200);
                break;
                case "frtfotondrivegnd":
                         _shotForceInX = Random.Range(-950,-1300);
                         _shotForceInY = Random.Range(100,200);
                         _shotForceInZ = Random.Range(-400,-600); 
                break;
                // Zero force, but the shot is still consumed and gravity still switched on, so the
                // ball simply drops.
                default:
                         _shotForceInX = 0;
                         _shotForceInY = 0;
                         _shotForceInZ = 0;                
                break;
            }
            _ball.transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
            // Force mode divides by the ball's mass, unlike Bat's Acceleration mode, so the same
            // numbers change velocity less on a heavier ball.
            _ball.GetComponent<Rigidbody>().AddForce(_shotForceInX,_shotForceInY,_shotForceInZ, ForceMode.Force);
            Debug.Log("Edge:  "+" x:"+_shotForceInX+" y:"+_shotForceInY+" z:"+_shotForceInZ);
            ResetShot();

        }
    }
    /// <summary>
    /// Clears only this component's copies. The parent Bat's _shotType, _powerIncrease and
    /// Time.timeScale are left as they are.
    /// </summary>
    public void ResetShot(){
        _shotType = string.Empty;            
        _shotForceInX = 0;
        _shotForceInY = 0;
        _shotForceInZ = 0;
    }
}
