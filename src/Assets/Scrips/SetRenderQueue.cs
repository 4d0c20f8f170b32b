using UnityEngine;

//Ova skripta se koristi da se kod matcha(i specijalnih gemova,rocket i chameleon)
//renderujem iznad plocica.

public class SetRenderQueue : MonoBehaviour {

	public int renderQueue = 2000;
	void Awake () {
		
		this.GetComponent<Renderer>().material.renderQueue = renderQueue;
		

	}

	private void funk(){

		this.GetComponent<Renderer>().material.renderQueue = renderQueue;
	}

}
