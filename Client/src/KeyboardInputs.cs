/*
 * Each frame, polls a fixed set of keys and forwards them to WASDMovementInputs as int codes.
 * KeyDown is sent only while no screen is shown; key releases are reported either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;

public class KeyboardInputs : BaseBehaviour
{
	// Key Definitions. Ascii character codes, which match UnityEngine.KeyCode
	public const int W_KEY = 119;	// 119 is ascii for 'w'
	public const int S_KEY = 115;	// 115 is ascii for 's'
	public const int A_KEY = 97;	// 97 is ascii for 'a'
	public const int D_KEY = 100;	// 100 is ascii for 'd'
	public const int Q_KEY = 113;
	public const int E_KEY = 101;
	public const int X_KEY = 120;	// 120 is ascii for 'x'
	public const int SPACE_KEY = 32;		// spacebar
	
	public static float RotateSpeed = 1.0f;
	public static float MoveSpeed = 2.0f;
	
	private IScreenService ss;
	
	private KeyCode[] codes;
	private int[] codeInts;
	
	private void Update()
	{
		// Nothing is polled until the game state and its factory exist.
		if(gs == null || gs.fact == null) return;
		
		// Built once; codeInts stays index-aligned with codes.
		if(codes == null)
		{
			codes = new KeyCode[] { (KeyCode)W_KEY, (KeyCode)A_KEY, (KeyCode)S_KEY, (KeyCode)D_KEY, (KeyCode)Q_KEY, (KeyCode)E_KEY, (KeyCode)SPACE_KEY };
			codeInts = new int[codes.Length];
			
			for(int i=0; i < codes.Length; i++)
			{
				codeInts[i] = (int)codes[i];
			}
		}

		if (ss == null)
		{
			ss = gs.fact.GetInstance<IScreenService>();
		}

		// A single shown screen (menuCnt 1 or more) stops KeyDown.
		int menuCnt = 0;
		if (ss != null)
		{
			IList<object> scrns = ss.GetShownScreens(gs);
			if (scrns != null) menuCnt = scrns.Count;
		}

		for(int i=0; i < codes.Length; i++)
		{
			KeyCode curKey = codes[i];
			
			// KeyDown repeats on every frame the key is held, not just the first.
			if (menuCnt < 1 && Input.GetKey(curKey))
			{	
				WASDMovementInputs.KeyDown(codeInts[i]);
			}
			else if(Input.GetKeyUp(curKey))
			{
				WASDMovementInputs.KeyUp(codeInts[i]);
			}
		}
	}
}
