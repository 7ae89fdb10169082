/*
 * Runs a beam ring attack. On activation the boss warps back to the spot recorded in Awake, the
 * ally is moved to (0,1,-13), and twelve hidden beam objects are created. Over the next 1.2 s the
 * beams appear one by one on a circle of radius 3, centred 2 units up. After that, the whole ring
 * tumbles about its centre. OnDeactivate destroys the beams.
 */
using UnityEngine;
using System;

public class NaoAttackAction2 : MonoBehaviour
{
    private GameObject[] beams;
    private AllyListener allyListener;
    private ViewParameter viewParameter;
    private float timer;
    private Vector3 origin;
    private Vector3 playerOrigin;
    private AudioClip clip;
    private AudioClip clip2;

    private Decision Condition = Decision.RequestOnce;

	void Awake()
	{
        this.allyListener = AllyListener.Attach(this.gameObject);
		this.viewParameter = ViewParameter.Attach(this.gameObject);
        // origin is the position at Awake, used as the fixed warp point on every activation.
        this.origin = transform.position;
        this.clip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoEmitSound2");
        this.clip2 = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoEmitSound3");
	}

    void OnActivate()
    {
		GC.Collect();

        // ワープ
        WarpEffect.Raise(transform.position);
        this.transform.position = origin;
        rigidbody.velocity = Vector3.zero;
        allyListener.AllyObject.transform.position = new Vector3(0, 1, -13);
        // A negative start gives a 1.2 s reveal phase before rotation begins at zero.
        this.timer = -1.2f;

        viewParameter.view = "Action1";

        beams = new GameObject[12];

        for (var i = 0; i < 12; i++)
        {
            var beam = (GameObject)GameObject.Instantiate(Resources.Load("General/Charactors/Bosses/Nao/NaoEyeBall2"));
            beam.SetActive(false);
            beams[i] = beam;
        }

        for (var i = 0; i < 12; i++)
        {
            SoundEffect.Raise(clip2, (float)i / 12 + 0.2f);
        }
        SoundEffect.Raise(clip, 1.2f);
    }

    void Update()
    {
        if (timer < 0)
        {
            // The visible count is 12 + 12 * timer, so the first beam appears after 0.2 s and all
            // twelve appear just before timer reaches zero. For example, at -0.5 six beams are
            // shown.
            for (var i = 0; i < 12 + 12 * timer; i++)
            {
                beams[i].SetActive(true);
                // Beam i sits at angle i * 30 degrees on the circle and is rolled to that angle
                // minus 90.
                beams[i].transform.position = new Vector3(Mathf.Cos(i / 6f * Mathf.PI), Mathf.Sin(i / 6f * Mathf.PI), 0) * 3 + Vector3.up * 2;
                beams[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 360 * i / 12 - 90));
            }
        }
        else
        {
            // Angles grow by 80, 79 and 78 degrees per second on x, y and z, so the ring tumbles
            // unevenly.
            var q = Quaternion.Euler(new Vector3(timer * 80, timer * 79, timer * 78));
            for (var i = 0; i < 12; i++)
            {
                var pos = new Vector3(Mathf.Cos(i / 6f * Mathf.PI), Mathf.Sin(i / 6f * Mathf.PI), 0) * 3;
                beams[i].transform.position = q * pos + Vector3.up * 2;
                beams[i].transform.rotation = q * Quaternion.Euler(new Vector3(0, 0, 360f * i / 12 - 90));
            }
        }
        this.timer += Time.deltaTime;
    }

	void OnDeactivate()
	{
		viewParameter.view = null;
		for (var i = 0; i < 12; i++)
		{
			Destroy(beams[i]);
		}
	}
}
