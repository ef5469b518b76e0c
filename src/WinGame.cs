/*
 * Win screen state. On entry it shows the win menu at zero scale, marks the puzzle as won, decides
 * whether to show the upsell message, and destroys the selection indicator. Escape fires "Show
 * Main Menu", and exit hides the menu.
 */
using UnityEngine;

public class WinGame : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// Same rule as the pause menu: there is no next game on Insane, or once gameID reaches
		// puzzlesPerDifficulty.
		Game.Instance.winMenuNextGameButton.SetActive( Game.Instance.difficulty != Game.Difficulty.Insane && Game.Instance.gameID < Game.Instance.puzzlesPerDifficulty );

		Game.Instance.winMenu.transform.localScale = Vector3.zero;
		Game.Instance.winMenu.SetActive( true );
		Game.Instance.MarkPuzzleAsWon();

		int totalNonUniqueWins = PlayerPrefs.GetInt( "TotalNonUniqueWins", 0 );
		bool clickedOnAnyLink = PlayerPrefsX.GetBool( "ClickedOnAnyLink", false );
		// The message appears only at exact win counts, e.g. at 30 wins but not at 31, and never
		// once ClickedOnAnyLink is true.
		bool upsellMessageEnabled =
			clickedOnAnyLink == false &&
			( totalNonUniqueWins == 10 ||
			totalNonUniqueWins == 30  ||
			totalNonUniqueWins == 50  ||
			totalNonUniqueWins == 100 ||
			totalNonUniqueWins == 200 ||
			totalNonUniqueWins == 300 );

		Game.Instance.upsellMessage.SetActive( upsellMessageEnabled );

		GameObject.Destroy( Game.Instance.selectedIndicator );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			animator.SetTrigger( "Show Main Menu" );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.winMenu.SetActive( false );
	}
}
