/*
 * Spawns and removes the player car's visual effects. Brake input toggles the car's own child
 * particle systems. Car fire, engine fire and engine smoke are prefabs placed behind and above the
 * car and parented to it. Score pop-ups are instantiated from Resources templates, either in world
 * space above the car or as UI entries under the "ScoreList" object. Engine smoke and fire are
 * kept to one instance each through null checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCarEffects : MonoBehaviour
{
    public GameObject CarFireTemplate;
    public GameObject EngineFireTemplate;
    public GameObject EngineSmokeTemplate;

    private GameObject _carFire;
    private GameObject _textTemplate3D;
    private GameObject _textTemplate2D;
    private ParticleSystem[] _smokeParticleSystems;

    private GameObject _engineFire;
    private GameObject _engineSmoke;

    private GameObject _scoreList;

    private void Awake()
    {
        // Collected once in Awake, so fire and smoke spawned later as children are not toggled by
        // the brake input.
        _smokeParticleSystems = GetComponentsInChildren<ParticleSystem>();
        _textTemplate3D = Resources.Load("TextTemplate") as GameObject;
        _textTemplate2D = Resources.Load("ScoreTextTemplate") as GameObject;
        // Requires a scene object named "ScoreList"; 2D pop-ups are parented under it.
        _scoreList = GameObject.Find("ScoreList");
    }

    // Update is called once per frame
    private void Update()
    {
        // Same down-arrow and Action2 inputs that movement treats as braking and sliding, so smoke
        // shows while sliding.
        if (Input.GetKeyDown(KeyCode.DownArrow) || InControl.InputManager.ActiveDevice.Action2.WasPressed) {
            ActivateSmoke();
        }

        if (Input.GetKeyUp(KeyCode.DownArrow) || InControl.InputManager.ActiveDevice.Action2.WasReleased) {
            DisableSmoke();
        }
    }

    public void ActivateCarFire()
    {
        // Placed 2 units behind and 1 up from the car and parented so it moves with it. Each call
        // creates another instance.
        _carFire = Instantiate(CarFireTemplate, transform.position + -transform.forward * 2 + transform.up, transform.rotation) as GameObject;
        _carFire.transform.parent = transform;
    }

    public void CreatePopUpText3D(string msg)
    {
        GameObject text = Instantiate(_textTemplate3D);
        // The 3D text appears 5 units above the car; every TextMesh in the template gets the
        // message.
        text.transform.position = transform.position + transform.up * 5;
        TextMesh[] mesh = text.GetComponentsInChildren<TextMesh>();

        foreach (TextMesh mes in mesh)
        {
            mes.text = msg;
        }
    }

    public void CreatePopUpText2D(string msg)
    {
        GameObject text = Instantiate(_textTemplate2D);
        // Parented under the score list and moved to its position, so the UI text shows there
        // rather than at the car.
        text.transform.SetParent(_scoreList.transform);
        text.transform.position = _scoreList.transform.position;

        text.GetComponentInChildren<Text>().text = msg;
    }

    public void ActivateSmoke()
    {
        foreach(ParticleSystem ps in _smokeParticleSystems)
        {
            ps.Play();
        }
    }

    public void DisableSmoke()
    {
        foreach (ParticleSystem ps in _smokeParticleSystems)
        {
            ps.Stop();
        }
    }

    public void ActivateEngineSmoke()
    {
        // The null check keeps a single instance. Unity's == treats a destroyed object as null
        // once destruction completes, so activating again after DisableEngineSmoke creates a new
        // instance.
        if (_engineSmoke == null)
        {
            _engineSmoke = Instantiate(EngineSmokeTemplate, transform.position + -transform.forward * 2 + transform.up, EngineSmokeTemplate.transform.rotation) as GameObject;
            _engineSmoke.transform.parent = transform;
        }
    }

    public void DisableEngineSmoke()
    {
        if (_engineSmoke != null)
        {
            Destroy(_engineSmoke);
        }
    }

    public void ActivateEngineFire()
    {
        if (_engineFire == null)
        {
            // Same placement as the other car effects, but uses the template's own rotation rather
            // than the car's.
            _engineFire = Instantiate(EngineFireTemplate, transform.position + -transform.forward * 2 + transform.up, EngineFireTemplate.transform.rotation) as GameObject;
            _engineFire.transform.parent = transform;
        }
    }

    public void DisableEngineFire()
    {
        if (_engineFire != null)
        {
            Destroy(_engineFire);
        }
    }

}
