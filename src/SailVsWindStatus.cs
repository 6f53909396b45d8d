using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using fenladex;

public class SailVsWindStatus : MonoBehaviour
{
    WindManager wind;
    Sail sail;
    SailBoat boat;

    public Image SailFill;
    public Image SailIcon;

    [ReadOnly]
    public float AvgFill;

    [Space]
    public float UpdateInterval = 0.25f;
    public float EaseSpeed = 0.5f;
    public float FlashSpeed = 10f;

    float time;

    bool SailIconEnable
    {
        set
        {
            if (value != sailIconCache)
            {
                SailIcon.enabled = value;
                sailIconCache = value;
            }
        }
    }


    bool sailIconCache = true;


	IEnumerator Start ()
    {
        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);
        
        time = 0f;

	    wind = Dependencies.Get<WindManager>();
	    boat = Dependencies.Get<Player>().SailBoat;
	    sail = boat.GetComponentInChildren<Sail>();
	}


    void Update ()
    {
        if (sail == null)
        {
            return;
        }

        var force = sail.Force;

        var sailDir = boat.transform.forward;
        

        var boatVel = boat.Body.velocity.magnitude;
        var windSpeed = wind.WindSpeed - (boatVel * sail.BoatVelocitySubtractMul);

        // Minimum.
        // The idea is that there's always at least a small push,
        // because visually the sails always look AT LEAST a bit filled.
        windSpeed = Mathf.Max(1.0f, windSpeed);


        // Projection of force to boat direction.
        force *= Vector3.Dot(force.normalized, sailDir);


        var fill = force.magnitude / windSpeed;

        // Smooth every frame to get rid of jitters.
        AvgFill = Mathf.MoveTowards(AvgFill, fill, Time.deltaTime * EaseSpeed);

        time += Time.unscaledDeltaTime;
        if (time > UpdateInterval)
        {
            // Then update the status bar every interval.
            SailFill.fillAmount = AvgFill;

            time = 0f;
        }


        var sailWindDot = Vector3.Dot(wind.WindDirection, sailDir);

        if (AvgFill < 0.4f && sailWindDot > -0.2f)
        {
            SailIconEnable = Mathf.Sin(Time.time * FlashSpeed) > 0f;
        }
        else
        {
            SailIconEnable = true;
        }
    }
}
