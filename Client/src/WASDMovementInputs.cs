/*
 * Passes key states from static calls to the MovementController on the player object, and gives
 * sizes for on-screen inputs. The first instance to run Start becomes the static target, and until
 * then KeyDown, KeyUp and KeyPercent do nothing. Each call looks up the player object and its
 * MovementController again, so nothing is passed on while either is missing. A key down sets its
 * percent to 1 and marks it pressed; a key up sets 0 and marks it released.
 */
using UnityEngine;

public class WASDMovementInputs : BaseBehaviour
{

    public const float RotateSpeed = 75f;
    public const float MoveSpeed = 5f;

    public const bool UseIsoCamera = false;

    public const bool MoveWhileFiring = false;

    /// <summary>
    /// Set only by the first Start; later instances leave it unchanged.
    /// </summary>
    private static WASDMovementInputs _instance;
    /// <summary>
    /// Works without an instance, unlike the key calls below.
    /// </summary>
    public static void ClearInputs()
    {
        GameObject playerObject = PlayerObject.Get();
        if (playerObject == null) return;
        MovementController movementController = playerObject.GetComponent<MovementController>();
        if (movementController != null)
        {
            movementController.ClearInputs();
        }
    }

    /// <summary>
    /// At least 200 pixels, or a third of the screen height when that is larger: 900 high gives
    /// 300, 480 high gives 200.
    /// </summary>
    public static int InputSize()
    {
        return System.Math.Max(200, Screen.height / 3);
    }

    /// <summary>
    /// Same rule with a quarter and a floor of 150: 1080 high gives 270, 480 high gives 150.
    /// </summary>
    public static int FireButtonSize()
    {
        return System.Math.Max(150, Screen.height / 4);
    }    

    // Use this for initialization
    void Start()
    {
        if (_instance == null)
        {
            _instance = this;
        }

    }

    public static void KeyDown(int codeInt)
    {
        if (_instance != null)
        {
            _instance.SetKeyPercent(codeInt, 1f);
            _instance.SetKeyWasPressed(codeInt);
        }
    }
    public static void KeyUp(int codeInt)
    {
        if (_instance != null)
        {
            _instance.SetKeyPercent(codeInt, 0f);
            _instance.SetKeyWasUnpressed(codeInt);
        }
    }

    /// <summary>
    /// Sets only the percent, without marking the key pressed or released.
    /// </summary>
    public static void KeyPercent(int codeInt, float percent)
    {
        if (_instance != null)
        {
            _instance.SetKeyPercent(codeInt, percent);
        }
    }

    private void SetKeyPercent(int codeInt, float percent)
    {
        GameObject playerObject = PlayerObject.Get();
        if (playerObject == null) return;
        MovementController movementController = playerObject.GetComponent<MovementController>();
        if (movementController != null)
        {
            movementController.SetKeyPercent(codeInt, percent);
        }


    }

    private void SetKeyWasPressed(int codeInt)
    {
        GameObject playerObject = PlayerObject.Get();
        if (playerObject == null) return;
        MovementController movementController = playerObject.GetComponent<MovementController>();
        if (movementController != null)
        {
            movementController.SetKeyWasPressed(codeInt);
        }


    }

    private void SetKeyWasUnpressed(int codeInt)
    {
        GameObject playerObject = PlayerObject.Get();
        if (playerObject == null) return;
        MovementController movementController = playerObject.GetComponent<MovementController>();
        if (movementController != null)
        {
            movementController.SetKeyWasUnpressed(codeInt);
        }


    }

    /// <summary>
    /// Returns 0 when there is no player object or it has no MovementController.
    /// </summary>
    public float GetKeyPercent(int codeInt)
    {
        GameObject playerObject = PlayerObject.Get();
        if (playerObject == null) return 0f;
        MovementController movementController = playerObject.GetComponent<MovementController>();
        if (movementController != null)
        {
            return movementController.GetKeyPercent(codeInt);
        }
        return 0f;
    }

}
