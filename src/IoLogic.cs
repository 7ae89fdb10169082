/*
 * Main controller for Io in a stage. Awake sets up the camera, gauges, listeners, a full-screen
 * tint and a BasicActor with its actions. Update publishes the player to WorldSingleton, turns
 * input into Move and Attack requests and advances stage time. When life is exactly 0, one level
 * is lost, life refills to 1 and a two-second damaged window starts. Entering or leaving water
 * switches the camera angle and structure render mode, and the tint fades in as the body sinks.
 * FixedUpdate applies water drag, buoyancy and fluid force to the rigidbody.
 */
using System;
using UnityEngine;

public class IoLogic : MonoBehaviour
{
    BasicActor actor;
    FluidListener fluidListener;
    WaterListener waterListener;
    DirectionParameter directionParameter;
    DamagedParameter damagedParameter;

    LifeGauge lifeGauge;
    TimeGauge timeGauge;

    bool waterIn;
    float damageTimer;
    GameObject body;

    GUIColor guiColor;


    void Awake()
    {
        body = transform.FindChild("IoBody").gameObject;

        CameraSingleton.Look(transform.position);
        CameraSingleton.Chase(gameObject);

        lifeGauge = LifeGauge.Attach(gameObject);
        timeGauge = TimeGauge.Attach(gameObject);

        ShadowCaster.Attach(gameObject, float.NaN);

        fluidListener = FluidListener.Attach(gameObject);
        waterListener = WaterListener.Attach(body);
        directionParameter = DirectionParameter.Attach(gameObject);
        damagedParameter = DamagedParameter.Attach(gameObject);

        // The tint rectangle is aspectRatio wide by 1 high and stays hidden until the body is
        // below the water level.
        guiColor = GUIColor.CreateGUIColor(gameObject, new Rect(0, 0, GraphicsSingleton.aspectRatio, 1), Color.clear, 0);
        guiColor.enabled = false;

        actor = BasicActor.Attach(gameObject);
        actor.AddAction<IoDieAction>("Die");
        actor.AddAction<IoMissAction>("Miss");
        actor.AddAction<IoDamageAction>("Damage");
        actor.AddAction<IoAttackAction>("Attack");
        actor.AddAction<IoMoveAction>("Move");
        actor.AddAction<IoFallAction>("Fall");
        actor.AddAction<IoStopAction>("Stop");
    }
    void Update()
    {
        WorldSingleton.playerPosition = transform.position;
        WorldSingleton.playerBounds = body.collider.bounds;
        WorldSingleton.playerObject = gameObject;
        lifeGauge.enabled = !SystemSingleton.waiting;
        timeGauge.enabled = !SystemSingleton.waiting;
        // Only a life of exactly 0 takes this branch; the refill to 1 keeps it from repeating next
        // frame.
        if(ProgressSingleton.StageData.Life == 0)
        {
            ProgressSingleton.StageData.Level--;
            ProgressSingleton.StageData.Life = 1;

            damageTimer = 2;
        }

        if(damageTimer > 0)
            damageTimer -= Time.deltaTime;

        // damaged stays true for two seconds after a lost level. IoDamageAction checks this flag
        // before taking a hit, and IoView reads it to blink the sprite.
        damagedParameter.damaged = damageTimer > 0;

        // Set Progress
        ProgressSingleton.StageData.Time += Time.deltaTime;

        // This block runs only on the frame the water state changes.
        if (waterListener.positive != waterIn)
        {
            waterIn = waterListener.positive;

            if (waterIn)
            {
                WaterWaveEffect.Raise(transform.position - new Vector3(0, 0.5f, 0));

                CameraSingleton.Chase(gameObject, CameraSingleton.EYELEVEL_ANGLE);

                WorldSingleton.structureRenderMode = StructureRenderMode.Water;
            }
            else
            {
                WorldSingleton.structureRenderMode = StructureRenderMode.Road;
                CameraSingleton.Chase(gameObject);
            }
        }

        var bottom = transform.position - Vector3.up / 2;
        var top = transform.position + Vector3.up / 2;
        // p is the fraction of the one-unit-tall body below the water. For example, with bottom at
        // 2, top at 3 and water at 2.5, (2-2.5)/(2-3)=0.5.
        var p = Mathf.Clamp01((bottom.y - waterListener.waterLevel) / (bottom.y - top.y));

        var color = waterListener.waterColor;
        color.a = 0;
        // The tint's alpha goes from 0 up to the water colour's alpha as p rises.
        guiColor.color = Color.Lerp(color, waterListener.waterColor, p);
        guiColor.enabled = waterListener.positive && bottom.y < waterListener.waterLevel;

        // Facing moves 10% of the way toward the input direction each frame instead of snapping to
        // it.
        directionParameter.direction = Vector3.Lerp(directionParameter.direction, InputSingleton.getDirection(InputSingleton.PLAYER_LAYER), 0.1f);

        if(InputSingleton.getDirected(InputSingleton.PLAYER_LAYER))
        {
            actor.GetAction<IoMoveAction>().velocity = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);
            actor.Request("Move");
        }

        // Attack requests are refused during the first second of the two-second damaged window.
        if(InputSingleton.getActing(InputSingleton.PLAYER_LAYER) && damageTimer <  1)
            actor.Request("Attack");

    }
    void FixedUpdate()
    {
        rigidbody.drag = waterListener.drag;
        rigidbody.AddForce(waterListener.buoyancy * 0.2f);
        rigidbody.AddForce(fluidListener.force);
    }
}
