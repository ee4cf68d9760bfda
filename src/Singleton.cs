/*
 * Gives each subclass type T a static Instance; the first access searches the scene for it and
 * caches the result, logging an error if none exists.
 */
using UnityEngine;

public class Singleton<T> :  MonoBehaviour where T : MonoBehaviour {
	
	protected static T instance;
	
	public static T Instance {
		get {
			if( instance == null ) {
				instance = (T) FindObjectOfType( typeof(T) );
				
				if( instance == null ) {
					Debug.LogError( "An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}
}
