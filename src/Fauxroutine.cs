using UnityEngine;

/* Usage:

Create a new delegate method to do thing(s) during the next frame (that is, during the next Update) within your yielding routine.  Input:

    i (int) - the next increment of this method, starting at 0.  (Is set back to 0 when the Fauxroutine moves to the next delegate.)

    context (object) - when you start a Fauxroutine, you can optionally pass a context (object) that will be sent to every routine for every callback.

Your method must return a Fauxroutine.Result:

    Yield - my method has more work to do after this sliver of code, and I want the routine to move on to the next Update.

    Done - my method has finished what it needed to do.  Now move onto the next step in the program.

    Cancel - cancel any remaining steps in this Fauxroutine immediately.  You are done.

Next, create your Fauxroutine program - an array of delegate methods with the following signature:

    Fauxroutine.Result MyShinyRoutine( int i, object context );

Next, start your Fauxroutine, like this:

    Fauxroutine.Create( gameObject, MyShinyRoutine, context, options );
 
*/

public class Fauxroutine : MonoBehaviour {

	/// <summary>
	/// Defines the callback delegate.
	/// </summary>
	public delegate Result Callback( int i, object context );
	
	/// <summary>
	/// Return results for the Fauxroutine to move onto the next step.
	/// </summary>
	public enum Result { Yield, Done, Cancel }

	/// <summary>
	/// The list of delegate methods that make up your program
	/// </summary>
	private Callback[] program;
	
	/// <summary>
	/// The last context supplied during Create().
	/// </summary>
	private object context;

	/// <summary>
	/// Options set when Create'ing the routine(s) to modify behaviour in limited ways.
	/// </summary>
	[System.Flags]
	public enum Options {
		/// <summary>
		/// Start responding on the next frame (MonoBehaviour.Update)
		/// </summary>
		RunImmediately = 1 << 0,

		/// <summary>
		/// Whether to self-destruct when the program is over.
		/// </summary>
		DestroyWhenDone = 1 << 1
	}
	
	/// <summary>
	/// Bit-flag containing the options you supplied when Create'ing the routine(s).
	/// </summary>
	private Options options;

	/// <summary>
	/// The current callback.
	/// </summary>
	private int pc;

	/// <summary>
	/// The increment of the current callback.
	/// </summary>
	private int i;

	/// <summary>
	/// Create a Fauxroutine with an array of callbacks.
	/// </summary>
	/// <param name="program">Program.</param>
	/// <param name="context">Context.</param>
	public static Fauxroutine Create( GameObject gameObject, Callback[] program, object context, Options options ) {
		
		Fauxroutine fauxroutine = gameObject.AddComponent<Fauxroutine>();

		fauxroutine.program = program;
		fauxroutine.context = context;
		fauxroutine.options = options;
		fauxroutine.pc = 0;
		fauxroutine.i = 0;

		// Components are added enabled, so without RunImmediately this turns Update off and
		// nothing runs until Run() is called.
		fauxroutine.enabled = ( options & Options.RunImmediately ) != 0;

		return fauxroutine;
	}
	
	/// <summary>
	/// Create a Fauxroutine with a single callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	/// <param name="context">Context.</param>
	public static Fauxroutine Create( GameObject gameObject, Callback callback, object context, Options options ) {
		
		// A single callback becomes a one-step program, so both overloads share the same stepping
		// logic.
		Callback[] program = new Callback[] { callback };
		
		return Create( gameObject, program, context, options );
	}
	
	/// <summary>
	/// Run the currently active program.
	/// </summary>
	public void Run() {
		// Restarts from the first callback with increment 0 and turns Update back on.
		pc = 0;
		i = 0;
		enabled = true;
	}

	public void Cancel() {
		// Moves the counter past the end so no further callback runs. The next Step then disables
		// or destroys the component, but only if Update is still running.
		pc = program.Length;
	}

	/// <summary>
	/// Step to the next routine.
	/// </summary>
	private void Step() {
		// With a null or finished program no callback runs, and Step goes straight to the end
		// check.
		if ( program != null && pc < program.Length ) {
			Callback callback = program[ pc ];
			Result result = callback( i, context );

			switch( result ) {
				// Yield repeats the same callback next frame with a higher increment; its third
				// call gets i = 2.
				case Result.Yield:		i++;			break;
				case Result.Done:		pc++; i = 0;	break;
				case Result.Cancel:		pc = program.Length; break;
			}
		}
		
		// This is checked after the callback, so finishing the last step ends the routine in that
		// same frame. With 2 callbacks, Done on the second makes pc 2.
		if ( program == null || pc >= program.Length ) {

			if ( ( options & Options.DestroyWhenDone ) != 0 ) {
				// This removes only this component and leaves the GameObject in place.
				Destroy( this );
			} else {
				enabled = false;
			}
		}
	}

	/// <summary>
	/// Unity Update()
	/// </summary>
	void Update() {
		// At most one callback runs per frame.
		Step();
	}
}
