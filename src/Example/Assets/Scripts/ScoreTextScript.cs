using UnityEngine;
/// <summary>
/// skripta(scena) o rezultatu na popup prozorima
/// </summary>
public class ScoreTextScript : MonoBehaviour {
	/// <summary>
	/// The text of the current text.
	/// </summary>
	private TextMesh tMesh;	
	/// <summary>
	/// color za text i za animaciju iscezvanja texta.
	/// </summary>
	private Color col;
	/// <summary>
	/// vreme za pocetak animacije iscezvanja texta.
	/// </summary>
	private float vreme;
	/// <summary>
	/// flag for animation.
	/// </summary>
	private bool play;
	/// <summary>
	/// Awakes the initialization for text on popup.
	/// </summary>
	void Awake(){
		tMesh = GetComponentInChildren<TextMesh> ();
	}
	/// <summary>
	/// pokretanje animacije.
	/// </summary>
	/// <param name="position">pozicija na ekranu.</param>
	/// <param name="color">boja teksta i boje iscezvanja teksta.</param>
	/// <param name="value">vrednost koja se ispisuje.</param>
	public void Play(Vector2 position, Color color , int value){
		transform.position = new Vector3(position.x, position.y, -7.6F);
		tMesh.text = value.ToString ();
		tMesh.color = color;
		col = color;
		vreme = Time.time;
		var scrValue = int.Parse (tMesh.text);
		if (scrValue < 100) {
			tMesh.characterSize = 0.08F;
		} else if (scrValue < 200) {
			tMesh.characterSize = 0.095F;
		} else if (scrValue < 700) {
			tMesh.characterSize = 0.14F + Random.Range (-0.01F, 0.01F);
		} else {
			tMesh.characterSize = 0.2F + Random.Range (-0.03F, 0.03F);
		}
		if (scrValue == 0) {
			tMesh.text = "10";
		}
		play = true;
		transform.GetChild(0).GetComponent<Animation>().Play();
	}
	/// <summary>
	/// Fades the text and returns it to the pool once invisible.
	/// </summary>
	void Update(){
		if (play){
			if (Time.time > vreme + 1.4F){
				tMesh.color = new Color(col.r, col.g, col.b, tMesh.color.a - 0.1f);
			}
			if (tMesh.color.a == 0){
				play = false;
				ScoreTextPoolManager.poolManager.ReturnToPool(this);
			}
		}
	}
}
