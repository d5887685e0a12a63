using UnityEngine;
/// <summary>
/// When the player enters this trigger during the tutorial, the tutorial moves to the state set in
/// the Inspector. Outside the tutorial, entering does nothing.
/// </summary>
public class TutorialTriggers : MonoBehaviour
{

    [SerializeField]
    private eTutorialState _state;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {

        if (Game.Instance.GameState == eGameState.tutorial)

            Game.Instance.setTutorialNextState(_state);
    }
}
