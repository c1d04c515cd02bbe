/*
 * Moves the object along its horizontal or vertical axis at Speed once delay seconds have passed.
 * Without stopAtPos it keeps going. With stopAtPos it travels until it passes stopPoint, then
 * moves at backSpeed until it passes its start position, and repeats. The checks compare world
 * coordinates with stopPoint and with the position saved in Start.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public float delay;
    public MoveAxis axis;
    public float Speed;
    public bool stopAtPos;
    public bool moveBack;
    /// <summary>
    /// True while heading back toward startPos. Only the pass checks below flip it.
    /// </summary>
    private bool isMovingBack;
    public float backSpeed;
    public float stopPoint;
    private Vector2 startPos;

    public enum MoveAxis
    {
        hor,vert
    }

    /// <summary>
    /// Time accumulated since the first Update, compared with delay.
    /// </summary>
    private float time;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;   
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Nothing moves until delay seconds have accumulated.
        if(time < delay){return;}
        
        if(axis == MoveAxis.vert)
        {
            if(!stopAtPos)
            {
                transform.Translate(Vector2.up * Speed * Time.deltaTime);
            }
            else
            {
                // Forward leg: the object moves only while it is still short of stopPoint in the
                // direction of Speed's sign.
                if(!isMovingBack)
                {
                    if(Speed > 0 && transform.position.y < stopPoint || Speed < 0 && 
                    transform.position.y > stopPoint)
                    {
                        transform.Translate(Vector2.up * Speed * Time.deltaTime);
                    }
                } 
                // Return leg: backSpeed is applied as given, so it needs the opposite sign of
                // Speed to head back. For example, with Speed 3, stopPoint 5, start y 0 and
                // backSpeed -2, the object rises past 5 and then sinks below 0.
                if(isMovingBack)
                {
                    if(Speed > 0 && transform.position.y > startPos.y || Speed < 0 && 
                    transform.position.y < startPos.y)
                    {
                        transform.Translate(Vector2.up * backSpeed * Time.deltaTime);
                    }
                }    

                // The phase flips after this frame's movement, so the new direction takes effect
                // on the next frame.
                if(!isMovingBack)
                {
                    if(Speed > 0 && transform.position.y > stopPoint || Speed < 0 && 
                    transform.position.y < stopPoint)
                    {
                        isMovingBack = true;
                    }
                }
                else if(isMovingBack)
                {
                    if(Speed > 0 && transform.position.y < startPos.y || Speed < 0 && 
                    transform.position.y > startPos.y)
                    {
                        isMovingBack = false;
                    }
                }
            }
        }
        else
        {
            // The horizontal axis repeats the vertical logic, using x and Vector2.right.
            if(!stopAtPos)
            {
                transform.Translate(Vector2.right * Speed * Time.deltaTime);
            }
            else
            {
                if(!isMovingBack)
                {
                    if(Speed > 0 && transform.position.x < stopPoint || Speed < 0 && 
                    transform.position.x > stopPoint)
                    {
                        transform.Translate(Vector2.right * Speed * Time.deltaTime);
                    }
                } 
                if(isMovingBack)
                {
                    if(Speed > 0 && transform.position.x > startPos.x || Speed < 0 && 
                    transform.position.x < startPos.x)
                    {
                        transform.Translate(Vector2.right * backSpeed * Time.deltaTime);
                    }
                }

                if(!isMovingBack)
                {
                    if(Speed > 0 && transform.position.x > stopPoint || Speed < 0 && 
                    transform.position.x < stopPoint)
                    {
                        isMovingBack = true;
                    }
                }
                else if(isMovingBack)
                {
                    if(Speed > 0 && transform.position.x < startPos.x || Speed < 0 && 
                    transform.position.x > startPos.x)
                    {
                        isMovingBack = false;
                    }
                }
            }
        }
    }
}
