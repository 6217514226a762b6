/*
 * Gives a lazily created shared context that passes UIType.EnterPriseRevealsPanleView to the
 * BaseContext constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using QuavaVan;

public class EnterPriseRevealsPanleContext : BaseContext
{
    private static EnterPriseRevealsPanleContext _instance;

    public EnterPriseRevealsPanleContext () : base(UIType.EnterPriseRevealsPanleView)
	{}

	public static EnterPriseRevealsPanleContext Instance
	{
		get
		{
			// The first read of Instance creates the object, and every later read returns that
			// same one.
			if (_instance == null)
			{
				_instance = new EnterPriseRevealsPanleContext ();
			}

			return _instance;
		}
	}
}
