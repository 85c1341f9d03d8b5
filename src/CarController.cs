using UnityEngine;

/// <summary>
/// Drives the car's rigidbody from the arrow keys of the keyboard that NetworkController assigns:
/// Up speeds up, Down slows and then reverses, Left and Right turn on a fixed radius. Until
/// setGameStarted, and again after setGameFinisced, the car brakes to a stop and stays held.
/// </summary>
public class CarController : MonoBehaviour, KeyboardControlled
{
    public float acceleration = 8;
    public float maxSpeed = 14;
    public float turnRadius = 25;
    public int difficulty;
    public bool held = true;
    float speed;

    public NetworkKeyboard keyboardInput { get; set; }

    void Start()
    {
        NetworkController.instance.assignInputGeneral(NetworkController.instance.currentPlayerIndex, networkView.viewID);
    }

    /// <summary>
    /// Each level of difficulty raises the top speed by a fifth.
    /// </summary>
    public void setDifficulty(int level)
    {
        difficulty = level;
    }

    public void setGameStarted()
    {
        held = false;
    }

    public void setGameFinisced()
    {
        held = true;
    }

    void FixedUpdate()
    {
        float top = maxSpeed * (1 + 0.2f * difficulty);
        float step = acceleration * Time.deltaTime;
        float turn = 0;
        if (held || keyboardInput == null)
        {
            // Brakes twice as hard as it speeds up, and stops there.
            speed = Mathf.Sign(speed) * Mathf.Max(0, Mathf.Abs(speed) - 2 * step);
        }
        else
        {
            if (keyboardInput.keyDown(KeyCode.UpArrow))
            {
                speed = Mathf.Min(top, speed + step);
            }
            if (keyboardInput.keyDown(KeyCode.DownArrow))
            {
                speed = Mathf.Max(-top / 2, speed - 2 * step);
            }
            if (keyboardInput.keyDown(KeyCode.LeftArrow))
            {
                turn -= 1;
            }
            if (keyboardInput.keyDown(KeyCode.RightArrow))
            {
                turn += 1;
            }
        }
        rigidbody.velocity = transform.forward * speed;
        // Turning speed / radius radians a second keeps the car on a circle of turnRadius.
        rigidbody.angularVelocity = Vector3.up * (turn * speed / turnRadius);
    }
}
