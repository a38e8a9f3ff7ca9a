using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class camera_controller : MonoBehaviour
{
    public boll boll; //bollun kendisini alıyoruz
    private Vector3 offset;
    private float value;
    public Transform Particle_System;
    GamePlayManager manager;
    AdsShower ad;
    // Start is called before the first frame update
    void Start()
    {
        ad = FindObjectOfType<AdsShower>();
        offset = transform.position - boll.transform.position; //camer the distance between it and the object we are following
        Particle_System.GetComponent<ParticleSystem>().Stop(true);
        manager = GameObject.FindGameObjectWithTag("GM").GetComponent<GamePlayManager>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        value = boll.transform.position.z + offset.z;
        // Only z follows the ball; x and y stay fixed, so the x and y of offset go unused.
        transform.position = new Vector3(0.98f, 12.42f, value);
        // The burst stays on the ball every frame, even while it is stopped.
        Particle_System.transform.position = boll.transform.position;
        if (boll.hit == true)
        {
            Particle_System.GetComponent<ParticleSystem>().Play(true);
            // Clearing the flag makes each hit start only one burst and one coroutine. Left set,
            // every frame would restart the burst and queue another game-over.
            boll.hit = false;
            StartCoroutine(Stop_Particles());
        }

    }
    IEnumerator Stop_Particles()
    {
        // This waits in scaled time, so it finishes before timeScale is set to 0 below.
        yield return new WaitForSeconds(1f);
        Particle_System.GetComponent<ParticleSystem>().Stop(true);
        ad.AdmobInter();
        manager.gameOverpanel.gameObject.SetActive(true);
        Time.timeScale = 0;// movemanet hızı artık 0

    }
}
