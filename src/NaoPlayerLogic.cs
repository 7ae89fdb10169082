/*
 * Runs the player each frame. It publishes the player's position, bounds and object to
 * WorldSingleton. When life reaches zero, it trades one level for a refill to 1 and starts a
 * two-second damage window. It adds to the stage time, switches the camera and structure render
 * mode when entering or leaving water, and tints a full-screen overlay by how deep the player is
 * submerged. Input becomes "Move" and "Attack" requests on a BasicActor. FixedUpdate applies the
 * water drag, buoyancy and fluid force to the rigidbody.
 */
using UnityEngine;

public class NaoPlayerLogic : MonoBehaviour {
	BasicActor actor;

    private FluidListener fluidListener;
    private WaterListener waterListener;
    private DirectionParameter directionParameter;
    private DamagedParameter damagedParameter;
    private LifeGauge lifeGauge;
    private TimeGauge timeGauge;
    private bool waterIn;
    private float damageTimer;
    private GameObject body;
    private GUIColor guiColor;

    void Awake() {
        // A child named "NaoBody" must exist. Its collider supplies `playerBounds`, and the
        // WaterListener sits on it.
        body = transform.FindChild("NaoBody").gameObject;
        CameraSingleton.Look(transform.position);
		CameraSingleton.Chase(gameObject);
        lifeGauge = LifeGauge.Attach(gameObject);
        timeGauge = TimeGauge.Attach(gameObject);
        ShadowCaster.Attach(gameObject, float.NaN);
        fluidListener = FluidListener.Attach(gameObject);
        waterListener = WaterListener.Attach(body);
        directionParameter = DirectionParameter.Attach(gameObject);
        damagedParameter = DamagedParameter.Attach(gameObject);
        // The overlay covers the whole screen, with a width of `aspectRatio`. It stays hidden
        // until the player is under water.
        guiColor = GUIColor.CreateGUIColor(
            gameObject, new Rect(0f, 0f, GraphicsSingleton.aspectRatio, 1f), Color.clear, 0.0f);
        guiColor.enabled = false;

        actor = BasicActor.Attach(gameObject);
        actor.AddAction<NaoPlayerDieAction>("Die");
        actor.AddAction<NaoPlayerMissAction>("Miss");
        actor.AddAction<NaoPlayerDamageAction>("Damage");
        actor.AddAction<NaoPlayerAttackAction>("Attack");
        actor.AddAction<NaoPlayerMoveAction>("Move");
        actor.AddAction<NaoPlayerFallAction>("Fall");
        actor.AddAction<NaoPlayerStopAction>("Stop");
    }

	void Update () {
        WorldSingleton.playerPosition = transform.position;
        WorldSingleton.playerBounds = body.collider.bounds;
        WorldSingleton.playerObject = gameObject;
        lifeGauge.enabled = !SystemSingleton.waiting;
        timeGauge.enabled = !SystemSingleton.waiting;
        // This matches only a life of exactly 0. The 2-second `damageTimer` flags the player as
        // damaged and blocks attacks for its first second.
        if(ProgressSingleton.StageData.Life == 0) {
            ProgressSingleton.StageData.Level--;
            ProgressSingleton.StageData.Life = 1;
            damageTimer = 2f;
        }
        if(damageTimer > 0f) damageTimer -= Time.deltaTime;
        damagedParameter.damaged = damageTimer > 0f;
        ProgressSingleton.StageData.Time += Time.deltaTime;
        // This acts only when the water state changes, so the splash effect and the camera switch
        // happen once per entry or exit.
        if(waterListener.positive != waterIn) {
            waterIn = waterListener.positive;
            if(waterIn) {
                WaterWaveEffect.Raise(transform.position - new Vector3(0f, 0.5f, 0f));
                CameraSingleton.Chase(gameObject, CameraSingleton.EYELEVEL_ANGLE);
                WorldSingleton.structureRenderMode = StructureRenderMode.Water;
            }
            else {
                WorldSingleton.structureRenderMode = StructureRenderMode.Road;
                CameraSingleton.Chase(gameObject);
            }
        }
        Vector3 downPosition = transform.position - Vector3.up / 2f;
        Vector3 upPosition = transform.position + Vector3.up / 2f;
        // `downPosition` and `upPosition` are always 1 apart, so the ratio is `clamp01(waterLevel
        // − downPosition.y)`. For example, water 0.3 above the lower point gives 0.3 of the full
        // water colour.
        float ratio = Mathf.Clamp01((downPosition.y - waterListener.waterLevel) / (downPosition.y - upPosition.y));
        Color color = waterListener.waterColor;
        color.a = 0f;
        guiColor.color = Color.Lerp(color, waterListener.waterColor, ratio);
        guiColor.enabled = waterListener.positive && downPosition.y < waterListener.waterLevel;
        // Each frame, the facing moves 10% of the way toward the input direction.
        directionParameter.direction = Vector3.Lerp(directionParameter.direction, InputSingleton.getDirection(InputSingleton.PLAYER_LAYER), 0.1f);
        if(InputSingleton.getDirected(InputSingleton.PLAYER_LAYER)) {
            actor.GetAction<NaoPlayerMoveAction>().velocity = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);
            actor.Request("Move");
        }
        // Attacks are refused while more than 1 s of the damage window remains.
        if(InputSingleton.getActing(InputSingleton.PLAYER_LAYER) && damageTimer < 1.0f) {
            actor.Request("Attack");
        }
	}

    void FixedUpdate() {
        rigidbody.drag = waterListener.drag;
        // Only a fifth of the listener's buoyancy is applied.
        rigidbody.AddForce(waterListener.buoyancy * 0.2f);
        rigidbody.AddForce(fluidListener.force);
    }
}
