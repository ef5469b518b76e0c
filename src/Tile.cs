/*
 * A board cell holding either one Animal or an "x" ignore mark. Presses act only while the
 * animator's layer 0 is in the "In Game" state. A short left press places the board's selected
 * animal; a short right or long left press toggles the mark or sends an occupying animal home.
 * Changes record undo steps and are followed by CheckBoard, and the material shows a warning
 * first, otherwise whether the cell can be seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tile : Cell
{
	public enum State
	{
		Empty,
		Animal,
		Ignore,
	};

	public State state;
	public Animal animal;

	[SerializeField]
	private Material warnMaterial;
	[SerializeField]
	private Material canSeeMaterial;
	[SerializeField]
	private Material canNotSeeMaterial;
	[SerializeField]
	private Renderer tileRenderer;
	private bool isCovered;
	[SerializeField]
	private Animator markAnimator;
	[SerializeField]
	private Color normalColor = Color.black;

	public void OnShortLeftPress()
	{
		if ( Game.Instance.animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "In Game" ) == false )
		{
			return;
		}

		// AttachAnimal records its own undo step; a null selection just clears the tile.
		AttachAnimal( Game.Instance.board.GetSelectedAnimal() );
		Game.Instance.board.CheckBoard();
	}

	public void OnShortRightPress()
	{
		if ( Game.Instance.animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "In Game" ) == false )
		{
			return;
		}

		OnMarkButton();
	}

	public void OnLongLeftPress()
	{
		if ( Game.Instance.animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "In Game" ) == false )
		{
			return;
		}

		OnMarkButton();
	}

	private void OnMarkButton()
	{
		// An occupying animal becomes the selected animal before it is sent home.
		if ( animal )
		{
			Game.Instance.board.SelectAnimal( animal );
			SendAnimalHome( false );
		}
		else if ( ( state == State.Empty ) )
		{
			Mark( true );
			markAnimator.SetTrigger( "Mark" );
			Game.Instance.markOnAudio.Play();
		}
		else
		{
			Mark( false );
			markAnimator.SetTrigger( "Unmark" );
			Game.Instance.markOffAudio.Play();
		}

		// Every mark action records one undo step, sending an animal home included.
		UndoSystem.Instance.AddState();
		Game.Instance.board.CheckBoard();
	}

	private void Mark( bool enabled )
	{
		if ( animal == false )
		{
			if ( enabled )
			{
				state = State.Ignore;
				SetLabel( "x" );
			}
			else
			{
				ClearTile();
			}
		}
	}

	public void SetState( State state )
	{
		this.state = state;
		// When the tile has no animal, Ignore gets the "x" label and any other state is reset to
		// Empty by ClearTile.
		Mark( state == State.Ignore );
	}

	public void AttachAnimal( Animal newAnimal, bool includeInUndo = true )
	{
		// An occupied tile never takes a second animal; pressing it with a different animal
		// selects the occupant instead.
		if ( animal )
		{
			if ( newAnimal != animal )
			{
				Game.Instance.board.SelectAnimal( animal );
			}
		}
		else
		{
			ClearTile();

			if ( newAnimal )
			{
				// The animal leaves its previous tile first, so that tile is cleared before this
				// one claims it.
				if ( newAnimal.targetTile )
				{
					newAnimal.targetTile.OnAnimalExit( newAnimal );
				}

				newAnimal.GoToTile( this );
				OnAnimalEnter( newAnimal );
				if ( includeInUndo == true )
				{
					UndoSystem.Instance.AddState();
				}
			}
		}
	}

	public void SendAnimalHome( bool includeInUndo = true )
	{
		// Requires an occupying animal; the tile is cleared right after GoHome is called.
		animal.GoHome();
		ClearTile();
		if ( includeInUndo == true )
		{
			UndoSystem.Instance.AddState();
		}
	}

	public override void SetStatus( bool warn )
	{
		label.color = normalColor;
		isWarned = warn;
		// A warning takes priority; otherwise isCovered chooses canSeeMaterial or
		// canNotSeeMaterial, and the label colour is reset on every call.
		tileRenderer.material = ( isWarned ) ? warnMaterial : (( isCovered ==  true ) ? canSeeMaterial : canNotSeeMaterial );
	}
	
	public void OnAnimalEnter( Animal newAnimal )
	{
		animal = newAnimal;
		state = State.Animal;
		SetLabel( string.Empty );
	}

	public void OnAnimalExit( Animal newAnimal )
	{
		ClearTile();
	}

	private void ClearTile()
	{
		animal = null;
		state = State.Empty;
		SetLabel( string.Empty );
	}

	public override void AnimalCanSeeCell( bool canSee )
	{
		isCovered = canSee;
		tileRenderer.material = (isWarned) ? warnMaterial : ( (isCovered == true ) ? canSeeMaterial : canNotSeeMaterial );
	}

	public override bool IsCovered()
	{
		return isCovered;
	}
}
