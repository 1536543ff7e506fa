/*
 * Drives the lottery machine's legacy Animation clips: the machine roll and hide, the ball drop,
 * shake and open, and the gold and silver tickets sliding in and back out. The reset methods
 * briefly enable a clip's state and sample its first frame, so objects snap to a rest pose without
 * anything playing.
 */
using UnityEngine;


public class LotteryMachine : MonoBehaviour
{

  [SerializeField] Animation silverTicketAnim;
  [SerializeField] Animation goldTicketAnim;
  [SerializeField] Animation machineAnim;
  [SerializeField] Animation ballAnim;
  [SerializeField] GameObject[] ballHalves;

  public void PlayAnimRoll()
	{
    machineAnim.Play("roll");
	}

  /// <summary>
  /// Indices 0 and 1 are the non-gold ball halves and 2 and 3 the gold ones, so ballHalves needs at
  /// least four entries. Exactly one pair is shown before the drop clip plays.
  /// </summary>
  public void PlayGetBallAnim(bool isGold)
  {
    ballHalves[0].SetActive(!isGold);
    ballHalves[1].SetActive(!isGold);

    ballHalves[2].SetActive(isGold);
    ballHalves[3].SetActive(isGold);

    ballAnim.Play("get_ball");
  }

  public void PlayShakeBallAnim()
  {
    ballAnim.Play("ball_shake");
  }

  public void HideMachineAnim()
  {
    machineAnim.Stop("roll");
    machineAnim.Play("hide");
  }

  public void PlayOpenBallAnim()
  {
    ballAnim.Stop("ball_shake");
    // Stop disabled the state, so it is enabled again and sampled at frame 0 with full weight so
    // the ball returns to its rest pose. Then it is disabled so it does not blend into open_ball.
    AnimationState sh = ballAnim["ball_shake"];
    sh.enabled = true;
    sh.time = 0;
    sh.weight = 1;
    ballAnim.Sample();
    sh.enabled = false;

    ballAnim.Play("open_ball");
  }

  public void PlayGoldTicketAnim()
  {
    goldTicketAnim.Play("ticket_in");
  }

  public void PlaySilverTicketAnim()
  {
    silverTicketAnim.Play("ticket_in");
  }

  public void HideGoldenTicketAnim()
  {
    // Plays ticket_move backward from its last frame at 0.7 speed, so the ticket slides out the
    // way it came; a 1 s clip takes about 1.43 s. The silver version below does the same.
    AnimationState sh = goldTicketAnim["ticket_move"];
    sh.speed = -0.7f;
    sh.time = sh.length;
    sh.weight = 1;

    goldTicketAnim.Play("ticket_move");
  }

  public void HideSilverTicketAnim()
  {
    AnimationState sh = silverTicketAnim["ticket_move"];
    sh.speed = -0.7f;
    sh.time = sh.length;
    sh.weight = 1;

    silverTicketAnim.Play("ticket_move");
  }

  public void ResetTickets()
  {
    // Reactivates the objects that DisableTickets turned off, then poses each ticket at frame 0 of
    // ticket_in, where it sits before sliding in.
    goldTicketAnim.gameObject.SetActive(true);
    silverTicketAnim.gameObject.SetActive(true);
    AnimationState sh = goldTicketAnim["ticket_in"];
    sh.time = 0f;
    sh.enabled = true;
    sh.weight = 1f;
    goldTicketAnim.Sample();
    sh.enabled = false;

    sh = silverTicketAnim["ticket_in"];
    sh.time = 0f;
    sh.enabled = true;
    sh.weight = 1f;
    silverTicketAnim.Sample();
    sh.enabled = false;
  }

  public void DisableTickets()
  {
    silverTicketAnim.gameObject.SetActive(false);
    goldTicketAnim.gameObject.SetActive(false);
  }

  public void ResetMachine()
  {
    AnimationState sh = machineAnim["roll"];
    sh.time = 0;
    sh.enabled = true;
    sh.weight = 1;
    machineAnim.Sample();
    sh.enabled = false;

    // Hides every ball half, so no ball shows until PlayGetBallAnim picks a colour.
    for (int i = 0; i < ballHalves.Length; i++)
    {
      ballHalves[i].SetActive(false);
    }
  }

  void Start()
  {
    ResetTickets();
  }
}
