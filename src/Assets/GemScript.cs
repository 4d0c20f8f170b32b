using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace MyNamespace{
public class GemScript : MonoBehaviour {
	

	/// <summary>
	/// -2 means no countdown has been set: the killer bomb branches of OfarbajSe write bombValue
	/// into the bomb text only when it differs from -2, and ActivateBomb replaces it with a real
	/// count.
	/// </summary>
	[HideInInspector]
	public int bombValue= -2;
	/// <summary>
	/// Set only on the setup path (the x==2 overloads of the switchTo methods and
	/// switchToSpecial3), where the special is placed rather than earned by a match.
	/// </summary>
	[HideInInspector]
	public bool dontShuffle;
	public bool soundPlayed;
	/// <summary>
	/// Frames of delay per chain position in Update's destruction countdown. With the value 3, the
	/// piece numbered 4 in a chain starts to shrink on frame 13 (counter above 4*3) and is removed
	/// on frame 23 (counter above 12+10).
	/// </summary>
	public int speedDisapearNext=3;
	/// <summary>
	/// Read only in Update's first bomb blast: when true the bomb object is destroyed right away
	/// instead of staying for its second blast.
	/// </summary>
	public bool enemyKill;
	/// <summary>
	/// When true, Update's removal of striped, bomb and super pieces skips their area effect
	/// (DestroyHorizontal, DestroyVertical, DestroyBomb, DestroySuper) and only removes the piece
	/// itself.
	/// </summary>
	public bool superRegularDestroy;
	/// <summary>
	/// Set alongside each Destroy call; the removal branches test it before taking the piece out of
	/// movingGems, and the move handlers, jumper search and EndGame coroutines ignore pieces that
	/// carry it.
	/// </summary>
	public bool markedForDestroy;

	/// <summary>
	/// The destruction block in Update runs on every frame past the threshold, so this flag keeps
	/// the splash particle to one play per piece.
	/// </summary>
	private bool onceDestroySpecial;
	/// <summary>
	/// Update runs its falling and destruction logic only while canDrop is true; SetType and
	/// OfarbajSe set it from Gem.CanDrop, and BreakStone and the protection-break methods set it
	/// back to true.
	/// </summary>
	public bool canDrop=true;
	public bool movable=true;

	/// <summary>
	/// Cached from InGameManager.activeObject in Awake; almost every method reaches the board
	/// through it, so a piece must be created only after activeObject is set.
	/// </summary>
	private InGameManager _root_;
	
	/// <summary>
	/// True while the piece falls, swaps or counts down to removal; together with chainSuccessful
	/// it picks which half of Update runs.
	/// </summary>
	public bool moving;
	public bool toMove;
	/// <summary>
	/// 1 marks a fresh bomb. Its first blast in Update lowers it to 0 and keeps the piece on the
	/// board; landing with 0 starts WaitToBomb, which re-arms it for a second, final blast.
	/// </summary>
	public int bombCounter=0;
	/// <summary>
	/// Board cells per second along moveDirection; Update sets it to 0 while a teleport animation
	/// plays and SetTeleport restores InGameManager.fallingSpeed.
	/// </summary>
	public float speed;
	/// <summary>
	/// Waypoints for the fall; null or empty means Update moves straight toward
	/// targetPlaceInMatrix. A waypoint with a negative coordinate marks a teleport jump, and Update
	/// flips its sign in place when it reaches it.
	/// </summary>
	public Vector2 []Path;
	/// <summary>
	/// Index of the waypoint Update is heading for; reset to 0 on landing.
	/// </summary>
	public int currentPointOnPath=0;
	public SpriteRenderer sprtRenderer;
	/// <summary>
	/// Number of protection layers left, 0 to 3; BreakItemProtection removes one per call and
	/// BreakItemProtectionFull all of them.
	/// </summary>
	public int saveItemProtection;
	/// <summary>
	/// When true, the conversions and removals skip _root_.NotifyNeighbours for this cell.
	/// </summary>
	public bool dontNotifyNeighbours;
	private Transform myTransform;
	/// <summary>
	/// The bomb object instantiated under child 0 by switchToBomb and the killer bomb setup.
	/// SpeedUpKillerBomb, ActivateBomb and KrajPoteza write the countdown into its TextMesh, so it
	/// must exist before they run.
	/// </summary>
	private GameObject bombChild;
	/// <summary>
	/// Counts idle frames at the end of the game; Update checks the piece every 51 frames and then
	/// resets it.
	/// </summary>
	private int waiterEndGameDestroy=0;
	
	/// <summary>
	/// Per-axis step of -1, 0 or 1. The landing tests multiply both sides by it so one &gt;=
	/// comparison works for either sign, and an axis with 0 always passes since 0&gt;=0.
	/// </summary>
	public Vector2 moveDirection=new Vector2(0,0);
	/// <summary>
	/// Set by the gameplay conversions to spare a freshly converted piece for the rest of the move;
	/// Update clears it when InGameManager.moveEnd is set.
	/// </summary>
	public bool dontDestroyThisTurn;
	
	/// <summary>
	/// Current position in cell units, fractional during a fall; Update copies it straight into the
	/// world x and y, so cells sit one unit apart.
	/// </summary>
	public Vector2 placeInMatrix;
	/// <summary>
	/// The cell the piece is heading to or settled in; Update snaps placeInMatrix to it on landing,
	/// and the matrix bookkeeping indexes mainMatrix with it.
	/// </summary>
	public Vector2 targetPlaceInMatrix;
	public Gem typeOfGem;	
	/// <summary>
	/// Child 0 must hold the piece's SpriteRenderer and Animation. Kind-specific prefabs (bomb,
	/// rocket, jumper, frozen layer) are attached under that child, which is why later code reaches
	/// them through GetChild(0).GetChild(0).
	/// </summary>
	void Awake (){
		myTransform=transform;
		pointValue=10;
		Path=null;
		_root_=InGameManager.activeObject;
		sprtRenderer=myTransform.GetChild(0).GetComponent<SpriteRenderer>();
		childAnimation=sprtRenderer.GetComponent<Animation>();
	}
	
	
	/// <summary>
	/// Set when a piece is taken for a chain or claimed as a jump target; the jumper search skips
	/// pieces with it set, so two jumpers cannot pick the same target in one pass.
	/// </summary>
	public bool alreadyChecked;
	
	/// <summary>
	/// Position in the current chain, used to stagger removal; set to -1 when a piece survives its
	/// countdown (first bomb blast, frozen kinds, contagious).
	/// </summary>
	public int numberInChain;
	public bool chainSuccessful=false;
	/// <summary>
	/// Frames counted since the destruction countdown began. The bomb branch does not reset it, so
	/// a bomb re-armed by WaitToBomb with numberInChain 0 is already past both thresholds and
	/// blasts on the next frame.
	/// </summary>
	public int counterBeforeExplosion=0;
	/// <summary>
	/// Score for this piece: 10 by default, 50 for striped, bomb, chameleon and contagious pieces,
	/// 100 for killer bombs and super pieces, 200 for rockets.
	/// </summary>
	public int pointValue;
	/// <summary>
	/// When set, the removal also moves the shared color-bomb particle to this piece and plays it.
	/// </summary>
	public bool colorBombKill;
	/// <summary>
	/// Set when the chameleon or rocket is created so that the first EndOfMoveRocket raise after
	/// that, still within the creating move, is skipped by its handler.
	/// </summary>
	private bool chameleonThisTurn=false;
	private bool rocketthisturn=false;
	
	/// <summary>
	/// While true, Update returns before doing anything; SetTeleport clears it.
	/// </summary>
	bool teleporting=false;

	/// <summary>
	/// Amount handed to ResourcesManager when a ResourcesDrop piece is removed; the OfarbajSe
	/// overloads store their boja argument here for that kind.
	/// </summary>
	[ HideInInspector]
	public int resourcesCount;

	[ HideInInspector]
	public Animation childAnimation;
	/// <summary>
	/// A stun hit sets imobializeStune; the next JumpOnNext turns it into jumperStun and sits out
	/// that move, and the call after that restores the idle look and jumps again.
	/// </summary>
	public bool imobializeStune=false;
	public bool jumperStun=false;

	/// <summary>
	/// Waits 0.2 s, then maps the numeric tip to a goal color: collect levels use
	/// collectCandyRegular[tip-4], so tip "6" picks index 2. Balance levels index collectCandy1
	/// first and spill into collectCandy2, so with two entries in collectCandy1, tip "7" gives 3
	/// and reads collectCandy2[1]. The jumper child's tint then follows the new color. tip must
	/// parse as an integer.
	/// </summary>
	IEnumerator SetJumperColor(string tip){
		yield return new WaitForSeconds(0.2f);		
		if(_root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)){
			typeOfGem.gemColor=_root_.collectCandyRegular[int.Parse(tip)-4].boja;
		} else if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)){
			int val=int.Parse(tip)-4;
			
			if(_root_.collectCandy1.Length>val){
				typeOfGem.gemColor=_root_.collectCandy1[int.Parse(tip)-4].boja;
			} else {
				typeOfGem.gemColor=_root_.collectCandy2[int.Parse(tip)-4-_root_.collectCandy1.Length].boja;
			}
		}
		Transform jumperColor=myTransform.GetChild(0).FindChild("jumper(Clone)").GetChild(0);
		jumperColor.GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
	}

	private bool jumpThisTurn=false;
	/// <summary>
	/// Handler on EndOfMoveRocket. _root_.jumping counts jumpers still busy with this move, and
	/// each exit path that does not start a search takes its count back and asks the manager to run
	/// CheckMovingGems.
	/// </summary>
	public void JumpOnNext(object sender, System.EventArgs d){
		if(typeOfGem.gemType!=GemTypeEnum.Jumper){
			return;
		}
		
		// Incremented before any check so every return below can balance it with one decrement.
		_root_.jumping++;

		// A fresh stun costs this move: the jumper leaves movingGems and is marked jumperStun for
		// the next call.
		if(imobializeStune){
			imobializeStune=false;
			jumperStun=true;
			InGameManager.movingGems.Remove(this);
			_root_.jumping-=1;
			_root_.gameObject.SendMessage("CheckMovingGems");
			return;
		}
		// Second call after a stun: the idle animation and active jumper sprite come back before
		// the normal checks.
		if(jumperStun){
			sprtRenderer.GetComponent<Animation>().Play("JumperIdle");
			sprtRenderer.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=_root_.jumperActive;
		}

		jumperStun=false;
		// jumpThisTurn marks a jumper that appeared or failed during this move; it skips one raise
		// and clears the flag.
		if(jumpThisTurn){
			jumpThisTurn=false;
			_root_.jumping-=1;
			_root_.gameObject.SendMessage("CheckMovingGems");
			return;
		} 
		if(markedForDestroy){
			_root_.jumping-=1;
			_root_.gameObject.SendMessage("CheckMovingGems");
			return;
		}
		// Input is blocked and the jumper counted as moving until JumpOnNextOne or one of the
		// failure paths in FindTargetGem lets go again.
		InGameManager.allowMove=false;
		InGameManager.movingGems.Add(this);
		StartCoroutine("FindTargetGem");
	}
	
	/// <summary>
	/// Looks for a landing cell in up to three passes, each starting at a random cell and wrapping
	/// so every cell is visited once: first special pieces, then regular pieces of the jumper's own
	/// color (any regular piece for a black jumper), then any regular piece for colored jumpers.
	/// While searching, the jumper unsubscribes and poses as a Stone with the stone sprite, so no
	/// search, including its own, picks it as a target.
	/// </summary>
	IEnumerator FindTargetGem(){
		GemScript gemToJumpOn=null;
		bool found=false;
		int numberOfColumns=_root_.numberOfColumns;
		int numberOfRows=_root_.numberOfRows;
		int randX=Random.Range(0, numberOfColumns);
		int randY=Random.Range(0, numberOfRows);
		InGameManager.EndOfMoveRocket-=JumpOnNext;
		typeOfGem.gemType=GemTypeEnum.Stone;

		sprtRenderer.GetComponent<Animation>().Stop();
		sprtRenderer.enabled=true;
		jumpThisTurn=true;
		sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-4];

		// The modulo steps wrap the start: with 7 columns and randX 5 the columns run 5, 6, 0, 1,
		// 2, 3, 4.
		for(int i=0;i<numberOfColumns;i++,randX=(randX+1)%numberOfColumns){
			for(int j=0;j<numberOfRows;j++,randY=(randY+1)%numberOfRows){
				if(_root_.mainMatrix[randX,randY]!=null){
					if(!_root_.mainMatrix[randX,randY].markedForDestroy){
						if(!_root_.mainMatrix[randX,randY].alreadyChecked){
							if(_root_.mainMatrix[randX,randY].typeOfGem.IsSpecialMinor() || _root_.mainMatrix[randX,randY].typeOfGem.IsSpecial()){
								// Only specials whose safeZoneForSpecial counter has passed 1 are
								// eligible.
								if(_root_.mainMatrix[randX,randY].safeZoneForSpecial>1){
									// Random.Range(0,100) returns 0 to 99, so 89 of 100 draws (11
									// to 99) take the special. On the other draws found is still
									// set, the pass ends with no target and the search moves on to
									// regular pieces.
									if(Random.Range(0,100)>10){
									 	found=true;
										gemToJumpOn=_root_.mainMatrix[randX,randY];
										gemToJumpOn.alreadyChecked=true;
									}
									found=true;
									break;
								}
							}
						}
					}
				}
			}
			if(found){
				break;
			}
		}

		// Second pass over regular pieces; it yields one frame per column, so the board may change
		// between columns and the target is checked again afterwards.
		found=false;
		if(gemToJumpOn==null){
				for(int i=0;i<numberOfColumns;i++,randX=(randX+1)%numberOfColumns){
				for(int j=0;j<numberOfRows;j++,randY=(randY+1)%numberOfRows){
					if(_root_.mainMatrix[randX,randY]!=null){
						if(!_root_.mainMatrix[randX,randY].markedForDestroy){
							if(!_root_.mainMatrix[randX,randY].alreadyChecked){
								if(_root_.mainMatrix[randX,randY].typeOfGem.gemType==GemTypeEnum.Regular){
									if(typeOfGem.gemColor!=GemColorEnum.Black){									
										if(typeOfGem.gemColor==_root_.mainMatrix[randX,randY].typeOfGem.gemColor){
											found=true;
											gemToJumpOn=_root_.mainMatrix[randX,randY];
											gemToJumpOn.alreadyChecked=true;
											break;
										}
									} else {
										found=true;
										gemToJumpOn=_root_.mainMatrix[randX,randY];
										gemToJumpOn.alreadyChecked=true;
										break;
									}								
								}
							}
						}
					}
				}			
				yield return null;
				if(found){
					break;
				}
			}
		}
		yield return null;
		// Frames have passed since the target was claimed, so it may have been matched meanwhile;
		// then the jumper restores itself, frees input and reports through CheckMovingGems.
		if(gemToJumpOn!=null){
				if(!gemToJumpOn.markedForDestroy){
				
					StartCoroutine(JumpOnNextOne(gemToJumpOn));		
			} else {
				jumpThisTurn=false;
				_root_.jumping-=1;
				NowhereToJump();
				InGameManager.movingGems.Remove(this);
				InGameManager.allowMove=true;
				_root_.gameObject.SendMessage("CheckMovingGems");
			}
		} else {
			// Third pass, any regular piece for a colored jumper. A black jumper already accepted
			// any regular piece in the second pass, so it gives up straight away.
			found=false;
			if(typeOfGem.gemColor!=GemColorEnum.Black){	
				
				for(int i=0;i<numberOfColumns;i++,randX=(randX+1)%numberOfColumns){
					for(int j=0;j<numberOfRows;j++,randY=(randY+1)%numberOfRows){
						if(_root_.mainMatrix[randX,randY]!=null){
							if(!_root_.mainMatrix[randX,randY].markedForDestroy){
								if(!_root_.mainMatrix[randX,randY].alreadyChecked){
									if(_root_.mainMatrix[randX,randY].typeOfGem.gemType==GemTypeEnum.Regular){
										found=true;
										gemToJumpOn=_root_.mainMatrix[randX,randY];
										gemToJumpOn.alreadyChecked=true;
										break;
									}
								}
							}
						}
					}			
					yield return null;
					if(found){
						break;
					}
				}									
				
				if(gemToJumpOn!=null){
					if(!gemToJumpOn.markedForDestroy){					
						StartCoroutine(JumpOnNextOne(gemToJumpOn));		
					} else {
						jumpThisTurn=false;
						_root_.jumping-=1;
						NowhereToJump();
					}
				} else {
					jumpThisTurn=false;
					_root_.jumping-=1;
					NowhereToJump();
				}
			} else {
				_root_.jumping--;
				jumpThisTurn=false;
				NowhereToJump();
				InGameManager.movingGems.Remove(this);
				InGameManager.allowMove=true;
				_root_.gameObject.SendMessage("CheckMovingGems");
			}
		}
	}


	/// <summary>
	/// Undoes the stone pose of FindTargetGem: the handler is subscribed again, the type is Jumper
	/// again and the base sprite is hidden under the idle animation. jumpThisTurn is left true, so
	/// the next EndOfMoveRocket raise is skipped as well.
	/// </summary>
	void NowhereToJump(){
		InGameManager.EndOfMoveRocket+=JumpOnNext;
		typeOfGem.gemType=GemTypeEnum.Jumper;
		sprtRenderer.GetComponent<Animation>().Play();
		sprtRenderer.enabled=false;
		jumpThisTurn=true;
	}
	
	/// <summary>
	/// Moves the jumper visual from this cell onto targetGem. This cell keeps its stone look,
	/// rotated by (x+y)*90 like placed stones, so cell (1,2) turns 270 degrees. The jumper then
	/// flies in an arc of sin(pi*t) height while t goes from 0.01 to 1 at Time.deltaTime/speed per
	/// frame, so the flight lasts about speed seconds: a distance of 4 gives 0.3*4/2 = 0.6 s.
	/// </summary>
	IEnumerator JumpOnNextOne(GemScript targetGem){
		yield return null;
		Transform jumper=myTransform.GetChild(0).FindChild("jumper(Clone)");
		jumper.parent=null;
		jumper.rotation=Quaternion.identity;
		myTransform.localPosition=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,myTransform.localPosition.z);
		sprtRenderer.transform.rotation=Quaternion.identity;
		sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
		yield return null;
		Vector3 startPoz=jumper.position;
		Vector3 trgt=new Vector3(targetGem.transform.position.x,targetGem.transform.position.y,startPoz.z);
		float distanceX=Mathf.Abs(startPoz.x-targetGem.transform.position.x);
		float distanceY=Mathf.Abs(startPoz.x-targetGem.transform.position.x);
		float yMax=1*(distanceX*0.5f)*(distanceY*0.3f);
		float timer=0.01f;
		float speed=0.3f*(Vector3.Distance(startPoz,trgt)/2);
		
		while(timer <=1){
			float extraValue=timer*yMax;
			// Flights going downward use a fixed arc height of 1 instead of one growing with
			// timer.
			if(startPoz.y>trgt.y){
				extraValue=1;
			}
			float height = Mathf.Sin(Mathf.PI * timer)* extraValue;
			jumper.position=Vector3.Lerp(startPoz, trgt, timer) + Vector3.up * height;
			timer+=(Time.deltaTime/speed);
			yield return null;
		}
		yield return null;
		yield return null;
		jumper.parent=targetGem.transform;
		jumper.parent=targetGem.myTransform.GetChild(0);
		// The target inherits the jumper's color and type, while this cell drops to black; its
		// type is already Stone from FindTargetGem.
		targetGem.typeOfGem.GemColor=typeOfGem.gemColor;
		typeOfGem.gemColor=GemColorEnum.Black;
		targetGem.typeOfGem.gemType=GemTypeEnum.Jumper;
		targetGem.sprtRenderer.GetComponent<Animation>().Play("JumperIdle");
		targetGem.sprtRenderer.enabled=false;
		jumper.localScale=Vector3.one;
		jumper.localPosition=Vector3.zero;
		targetGem.myTransform.Translate(0,0,-0.1f);
		
		// The target ends with jumpThisTurn false and a fresh subscription, so it jumps on the
		// next EndOfMoveRocket raise.
		targetGem.jumpThisTurn=true;
		InGameManager.EndOfMoveRocket+=targetGem.JumpOnNext;
		targetGem.jumpThisTurn=false;
		InGameManager.movingGems.Remove(this);		
		InGameManager.allowMove=true;
		moving=false;
		_root_.jumping--;
		// Clears the claim made during the search so the target can be chosen again on later
		// moves.
		targetGem.alreadyChecked=false;
		_root_.gameObject.SendMessage("CheckMovingGems");
	}
	
	/// <summary>
	/// Lowers the killer bomb count by bombVal and refreshes its text; only an exact zero starts
	/// EndGame. Calls during the end of the game or on a piece marked for destruction do nothing.
	/// </summary>
	public void SpeedUpKillerBomb(int bombVal){
		
		if(InGameManager.endOfGame){
			return;
		}
		if(!markedForDestroy){
			bombValue-=bombVal;
			bombChild.GetComponentInChildren<TextMesh>().text=bombValue.ToString();	
			if(bombValue==0){
				StartCoroutine("EndGame");
			
			}
		}
	}
	/// <summary>
	/// Arms a killer bomb with a countdown: it is counted in bombOnScreen, its attached child shows
	/// the number and takes the gem tint, and KrajPoteza is subscribed to EndOfMove so each
	/// finished move lowers the count by one.
	/// </summary>
	public void ActivateBomb(int bombVal){
		if(InGameManager.endOfGame){
			return;
		}
		pointValue=100;
		_root_.bombOnScreen++;
		bombValue=bombVal;
		if(transform.GetChild(0).GetChild(0)!=null){
			bombChild.GetComponentInChildren<TextMesh>().text=bombValue.ToString();	
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		}
		InGameManager.EndOfMove+=KrajPoteza;
	}
	
	/// <summary>
	/// Levels 1 to 3 choose the matching save-item icon at 0.8 scale and force the color to black
	/// so it never matches by color; other values are only stored.
	/// </summary>
	public void SetSaveItem(int val){
		saveItemProtection=val;
		if(val==1){
			sprtRenderer.transform.localScale=Vector3.one*0.8f;
			sprtRenderer.sprite=_root_.saveItemIconLvl1;
			typeOfGem.GemColor=GemColorEnum.Black;
		} else if(val==2){
			sprtRenderer.transform.localScale=Vector3.one*0.8f;
			sprtRenderer.sprite=_root_.saveItemIconLvl2;
			typeOfGem.GemColor=GemColorEnum.Black;
		} else if(val==3){
			sprtRenderer.transform.localScale=Vector3.one*0.8f;
			sprtRenderer.sprite=_root_.saveItemIconLvl3;
			typeOfGem.GemColor=GemColorEnum.Black;
		}
	}
	
	/// <summary>
	/// Same arming as ActivateBomb but without the end-of-game early return.
	/// </summary>
	public void ActivateBombWithoutEndGameCheck(int bombVal){
		pointValue=100;
		_root_.bombOnScreen++;
		bombValue=bombVal;
		if(transform.GetChild(0).GetChild(0)!=null){
			bombChild.GetComponentInChildren<TextMesh>().text=bombValue.ToString();	
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		}
		InGameManager.EndOfMove+=KrajPoteza;
	}

	/// <summary>
	/// The flag makes KrajPotezaChameleon skip its first call, so the chameleon does not change
	/// color in the move that created it.
	/// </summary>
	public void ActivateChameleon(){
		pointValue=50;
		InGameManager.EndOfMoveRocket+=KrajPotezaChameleon;
		chameleonThisTurn=true;
	}
	
	/// <summary>
	/// The flag makes KrajPotezaRocket skip its first call; rocketOnScreen counts live rockets.
	/// </summary>
	public void ActivateRocket(){
		pointValue=200;
		_root_.rocketOnScreen++;
		rocketthisturn=true;
		InGameManager.EndOfMoveRocket+=KrajPotezaRocket;
	}
	
	/// <summary>
	/// After its first skipped call, a rocket climbs one row per EndOfMoveRocket raise by starting
	/// ClimbUp with a step of 1.
	/// </summary>
	void KrajPotezaRocket(object sender, System.EventArgs d){
		
		if(rocketthisturn){
			rocketthisturn=false;
			return;
		}
		if(!markedForDestroy){
			StartCoroutine("ClimbUp",1);
		}
		
	}
	
	/// <summary>
	/// A piece that stopped being a chameleon removes its own subscription here instead of acting.
	/// </summary>
	void KrajPotezaChameleon(object sender, System.EventArgs d){
		
		if(chameleonThisTurn){
			chameleonThisTurn=false;
			return;
		} 
		if(typeOfGem.gemType!=GemTypeEnum.Chameleon){
			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
			return;
		}
		if(!markedForDestroy){
			StartCoroutine("ChangeColor");
		}
	}
	
	/// <summary>
	/// Plays the color-change animation, waits, then draws random color indexes until fewer than
	/// two of the cells up to two steps left, right, below or above share the draw. If the left
	/// neighbour and the cell two above both carry color 3, a draw of 3 counts 2 and is redrawn.
	/// Once every one of numberOfDifferentColors values has been drawn the loop stops and keeps the
	/// last draw even if it still counts two.
	/// </summary>
	IEnumerator ChangeColor(){
		sprtRenderer.GetComponent<Animation>()["chameleoneColor"].layer=1;
		sprtRenderer.GetComponent<Animation>().Play("chameleoneColor");
		yield return new WaitForSeconds(0.3f);
		yield return null;
		int boja=Random.Range(0,_root_.numberOfDifferentColors);
		int nadjeno;
		List<int> probane=new List<int>();
		do{
			nadjeno=0;
			boja=Random.Range(0,_root_.numberOfDifferentColors);
			// Each direction first checks the board bounds, then the nearer and farther cell;
			// empty cells count nothing.
			if(placeInMatrix.x-1>=0){
				if(_root_.mainMatrix[(int)placeInMatrix.x-1,(int)placeInMatrix.y]!=null){
					if((int)(_root_.mainMatrix[(int)placeInMatrix.x-1,(int)placeInMatrix.y].typeOfGem.GemColor)==boja){
						nadjeno++;
					}
				}
				if(placeInMatrix.x-2>=0){
					if(_root_.mainMatrix[(int)placeInMatrix.x-2,(int)placeInMatrix.y]!=null){
						if((int)(_root_.mainMatrix[(int)placeInMatrix.x-2,(int)placeInMatrix.y].typeOfGem.GemColor)==boja){
							nadjeno++;
						}
					}
				}
			}
			if(placeInMatrix.x+1<_root_.numberOfColumns){
				if(_root_.mainMatrix[(int)placeInMatrix.x+1,(int)placeInMatrix.y]!=null){
					if((int)(_root_.mainMatrix[(int)placeInMatrix.x+1,(int)placeInMatrix.y].typeOfGem.GemColor)==boja){
						nadjeno++;
					}
				}
				if(placeInMatrix.x+2<_root_.numberOfColumns){
					if(_root_.mainMatrix[(int)placeInMatrix.x+2,(int)placeInMatrix.y]!=null){
					
						if((int)(_root_.mainMatrix[(int)placeInMatrix.x+2,(int)placeInMatrix.y].typeOfGem.GemColor)==boja){
							nadjeno++;
						}
					}
				}
			}
			if(placeInMatrix.y-1>=0){
				if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y-1]!=null){
					if((int)(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y-1].typeOfGem.GemColor)==boja){
						nadjeno++;
					}
				}
				if(placeInMatrix.y-2>=0){
					if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y-2]!=null){
					
						if((int)(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y-2].typeOfGem.GemColor)==boja){
							nadjeno++;
						}
					}
				}
			}
			if(placeInMatrix.y+1<_root_.numberOfRows){
				if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+1]!=null){
					if((int)(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+1].typeOfGem.GemColor)==boja){
						nadjeno++;
					}
				}
				if(placeInMatrix.y+2<_root_.numberOfRows){
					if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+2]!=null){
					
						if((int)(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+2].typeOfGem.GemColor)==boja){
							nadjeno++;
						}
					}
				}
			}
			if(!probane.Contains(boja)){
				probane.Add(boja);
			}
		}while(nadjeno>=2 && probane.Count<_root_.numberOfDifferentColors);
		// Chameleons draw their base sprite at Sprites[color], as set in OfarbajSe, so the new
		// color index picks the sprite directly.
		sprtRenderer.sprite=_root_.Sprites[boja];
		typeOfGem.SetValue(boja,typeOfGem.gemType);
	}
	
	/// <summary>
	/// EndOfMove handler of armed killer bombs: one step of countdown per finished move, EndGame at
	/// exactly zero. Special kinds also grow safeZoneForSpecial, the counter the jumper search
	/// compares with 1.
	/// </summary>
	void KrajPoteza(object sender, System.EventArgs d){
		
		if(!markedForDestroy){
			bombValue-=1;
			bombChild.GetComponentInChildren<TextMesh>().text=bombValue.ToString();	
			if(bombValue==0){
				StartCoroutine("EndGame");
			}
			if(typeOfGem.IsSpecialMinor() || typeOfGem.IsSpecial()){
				safeZoneForSpecial++;
			}
		}
	}
	
	public int safeZoneForSpecial;
	
	
	/// <summary>
	/// Converts this piece into a rocket in place. rocketthisturn keeps it from climbing in the
	/// move it appears, the base sprite is hidden, and the rocket prefab under child 0 shows
	/// Sprites[color+30], so color 2 uses index 32.
	/// </summary>
	public void SwitchToRocket(){
		rocketthisturn=true;		
		typeOfGem.gemType=GemTypeEnum.Rocket;
		pointValue=200;
		_root_.rocketOnScreen++;
		sprtRenderer.enabled=false;
		((GameObject)Instantiate(_root_.rocketPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=
			_root_.Sprites[(int)typeOfGem.GemColor+30];
	myTransform.GetChild(0).GetChild(0).localScale=Vector3.one;
		InGameManager.EndOfMoveRocket+=KrajPotezaRocket;
		
	}
	
	/// <summary>
	/// Starts AnimateOneUp to lift the piece one row.
	/// </summary>
	public void MoveFieldUp(){
		StartCoroutine("AnimateOneUp");
	}
	
	/// <summary>
	/// Slides up at 10 units per second until y reaches row+1, then snaps there. Below the top row
	/// the matrix entry moves up one row, with the old cell cleared only when y was above 0. At the
	/// top row the piece leaves the board, and a super piece gives back its numberOfSpecial slot
	/// through EnableMake.
	/// </summary>
	IEnumerator AnimateOneUp(){
		yield return null;
		while(transform.position.y<placeInMatrix.y+1){
			transform.Translate(0,Time.deltaTime*10,0);
			yield return null;
		}
		transform.position=new Vector3(placeInMatrix.x,placeInMatrix.y+1,transform.position.z);
		if(placeInMatrix.y+1<_root_.numberOfRows){
			if(placeInMatrix.y>0){
				_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
			}
			placeInMatrix=new Vector2(placeInMatrix.x,placeInMatrix.y+1);
			targetPlaceInMatrix=new Vector2(targetPlaceInMatrix.x,targetPlaceInMatrix.y+1);
			_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=this;	
			// The holder name uses x + y*9: column 3, row 2 gives "DeadHolder21".
			GameObject.Find("DeadHolder"+((int)placeInMatrix.x+(int)placeInMatrix.y*9)).GetComponent<DeadGemScript>().TotalResetSprite();
			yield return null;
		} else {
			
			if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
				_root_.numberOfSpecial--;
				_root_.EnableMake();
			}
			_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
			markedForDestroy=true;
			
			// Destroy takes effect at the end of the frame, so the holder reset after this branch
			// still runs.
			Destroy(gameObject);
		}
		GameObject.Find("DeadHolder"+((int)placeInMatrix.x+(int)placeInMatrix.y*9)).GetComponent<DeadGemScript>().TotalResetSprite();
	}
	
	/// <summary>
	/// Moves a rocket up by v rows per call. It waits out any shuffle, then ends the game through
	/// EndGameRocket if the next step would leave the board and no teleport starts at this cell.
	/// Otherwise it swaps places with the piece above, or with the piece at the teleport exit when
	/// one starts here. Teleport keys are the cell's x and y joined as text.
	/// </summary>
	IEnumerator ClimbUp(int v){

		bool endThis=false;
		while(_root_.shuffling){
			yield return null;
		}
		
		if(_root_.teleports!=null){
			if(placeInMatrix.y+v>=_root_.numberOfRows && !_root_.teleports.ContainsKey(placeInMatrix.x+""+placeInMatrix.y)){
				endThis=true;
				StartCoroutine("EndGameRocket");
			}
		} else {
			if(placeInMatrix.y+v>=_root_.numberOfRows){
				endThis=true;
				StartCoroutine("EndGameRocket");
			}
		}


		if(!endThis){
			bool dontTP=true;
			if(_root_.teleports!=null){
				// Within three rows of the top (row 6 of 9 gives 6+3>=9) the rocket switches to
				// its fast animation; Update switches it back to idle when it lands lower.
				if(placeInMatrix.y+3>=_root_.numberOfRows && !_root_.teleports.ContainsKey(placeInMatrix.x+""+(placeInMatrix.y+1))){
					myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemSpeed");
				}
			} else {
				if(placeInMatrix.y+3>=_root_.numberOfRows){
					myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemSpeed");
				}
			}
			// A teleport at this cell sets dontTP so the plain upward swap below is skipped and
			// the rocket swaps with the piece at the exit cell x1,y1 instead.
			if(_root_.teleports!=null && _root_.teleports.ContainsKey(placeInMatrix.x+""+placeInMatrix.y)){
				dontTP=false;
				if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1]!=null){
					if(!_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].markedForDestroy){
						if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.gemType!=GemTypeEnum.Dead){
							if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.gemType!=GemTypeEnum.Contagious){
								if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.gemType!=GemTypeEnum.DeadMoveThrough){
									if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.gemType!=GemTypeEnum.Rocket){
										if(!_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.IsStone()){

											// The swap partner may still be falling; the rocket
											// polls every two frames until it settles, then checks
											// again because the partner may have turned to stone
											// meanwhile.
											while(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].moving){
												yield return null;
												yield return null;
											}
											
											if(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1].typeOfGem.IsStone()){
												Destroy(_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1]);
												_root_.checkChains=true;
												yield break;
											}
											
											// Both pieces get a one-point Path to each other's
											// cell and opposite directions, the rocket (0,1) and
											// the partner (0,-1). Both join movingGems, and
											// checkChains asks the manager to look for matches
											// once they land.
											Vector2 kojiSmer = new Vector2(0,-1);
											GemScript tempSelekcija2=_root_.mainMatrix[_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].x1,_root_.teleports[(int)placeInMatrix.x+""+(int)placeInMatrix.y].y1];
											tempSelekcija2.speed=InGameManager.switchSpeed;
											speed=InGameManager.switchSpeed;
											Path=new Vector2[1];
											Path[0]=new Vector2(tempSelekcija2.placeInMatrix.x,tempSelekcija2.placeInMatrix.y);
											
											moving=true;
											tempSelekcija2.moving=true;
											
											tempSelekcija2.Path=new Vector2[1];
											tempSelekcija2.Path[0]=new Vector2(placeInMatrix.x,placeInMatrix.y);
											
											
											targetPlaceInMatrix=tempSelekcija2.placeInMatrix;
											tempSelekcija2.targetPlaceInMatrix=placeInMatrix;
											moveDirection=-kojiSmer;
											
											tempSelekcija2.moveDirection=kojiSmer;
											
											InGameManager.movingGems.Add(this);
											InGameManager.movingGems.Add(tempSelekcija2);	
											_root_.checkChains=true;
										}
									}
								} else {
									StartCoroutine("EndGameRocket");
								}
							} else {
								switchToContagiuos();
							}
						} else {
							StartCoroutine("EndGameRocket");
						}
					}
				}
			} 
			// Blocked cells above decide the outcome: Dead and DeadMoveThrough end the game, a
			// Contagious piece infects the rocket through switchToContagiuos, and a rocket, stone,
			// jumper, a piece marked for destruction or an empty cell leaves the rocket where it
			// is for this move.
			if(dontTP && _root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v]!=null){
				if(!_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].markedForDestroy){
					if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.gemType!=GemTypeEnum.Dead){
						if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.gemType!=GemTypeEnum.Contagious){
							if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.gemType!=GemTypeEnum.DeadMoveThrough){
								if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.gemType!=GemTypeEnum.Rocket){
									if(!_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.IsStone()){
										if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.gemType!=GemTypeEnum.Jumper){
											while(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].moving){
												yield return null;
												yield return null;
											}
											
											if(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v].typeOfGem.IsStone()){
												Destroy(_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v]);
												_root_.checkChains=true;
												yield break;
											}
											
											Vector2 kojiSmer = new Vector2(0,-1);
											GemScript tempSelekcija2=_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y+v];
											tempSelekcija2.speed=InGameManager.switchSpeed;
											speed=InGameManager.switchSpeed;
											Path=new Vector2[1];
											Path[0]=new Vector2(tempSelekcija2.placeInMatrix.x,tempSelekcija2.placeInMatrix.y);
											
											moving=true;
											tempSelekcija2.moving=true;
											
											tempSelekcija2.Path=new Vector2[1];
											tempSelekcija2.Path[0]=new Vector2(placeInMatrix.x,placeInMatrix.y);
											
											
											targetPlaceInMatrix=tempSelekcija2.placeInMatrix;
											tempSelekcija2.targetPlaceInMatrix=placeInMatrix;
											moveDirection=-kojiSmer;
											
											tempSelekcija2.moveDirection=kojiSmer;
											
											InGameManager.movingGems.Add(this);
											InGameManager.movingGems.Add(tempSelekcija2);	
											
											_root_.checkChains=true;
										}
									}
								}
							} else {
								StartCoroutine("EndGameRocket");
							}
						} else {
							switchToContagiuos();
						}
					} else {
						StartCoroutine("EndGameRocket");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Killer bomb blast that ends the level. yield return 0.1f waits one frame, like any value
	/// Unity does not treat as a wait instruction. It then waits for allowMove, plays the shared
	/// BombExplode particle at this cell, waits 1.2 s, clears the cell and calls AnimateEndFail,
	/// unless the game already ended or the piece was removed meanwhile.
	/// </summary>
	IEnumerator EndGame(){
		yield return 0.1f;
		while(!InGameManager.allowMove){
			yield return null;
			yield return null;
		}
		if(!InGameManager.endOfGame && !markedForDestroy){
			
			if(SoundManager.SoundOn){
				_root_.PlayDestroyStrippedBombOrWhat("soundDestroyBomb");
			}
			GameObject eksp=GameObject.Find("BombExplode");
			eksp.transform.position=new Vector3(myTransform.position.x,myTransform.position.y,-3.837691f);
			eksp.GetComponent<ParticleSystem>().Play();
			yield return new WaitForSeconds(1.2f);
	
			_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y]=null;
			Destroy(gameObject);
			markedForDestroy=true;
			_root_.AnimateEndFail();
		}
	}
	
	/// <summary>
	/// Rocket loss. readyToFinish lets only the first rocket through; that rocket blocks input
	/// itself and then waits until allowMove comes back true before clearing its cell, playing the
	/// blast and flagging endRocketGame before AnimateEndFail.
	/// </summary>
	IEnumerator EndGameRocket(){
		Debug.Log("EndGameRocket");
		
		if(!_root_.readyToFinish){
		
			
			InGameManager.allowMove=false;
			_root_.readyToFinish=true;
			yield return 0.1f;
			while(!InGameManager.allowMove){
				yield return null;
				yield return null;
			}
			
			if(!InGameManager.endOfGame && !markedForDestroy){
				if(SoundManager.SoundOn){
					_root_.PlayDestroyStrippedBombOrWhat("soundDestroyBomb");
				}
				yield return new WaitForSeconds(0.5f);
			
				_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y]=null;
				Destroy(gameObject);
				markedForDestroy=true;
				if(SoundManager.SoundOn){
					_root_.PlayDestroyStrippedBombOrWhat("soundDestroyBomb");
				}
				
				GameObject eksp=GameObject.Find("BombExplode");
				eksp.transform.position=new Vector3(myTransform.position.x,myTransform.position.y,-3.837691f);
				eksp.GetComponent<ParticleSystem>().Play();
				
				_root_.endRocketGame=true;
			
				_root_.AnimateEndFail();
			}
		}
		yield return null;
	}

	/// <summary>
	/// Called through Invoke with a random 0 to 0.3 s delay, which staggers the start of the
	/// infected idle animation across pieces.
	/// </summary>
	void PlayContagious(){
		sprtRenderer.GetComponent<Animation>()["Cokolada idle"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("Cokolada idle");
	}
	
	/// <summary>
	/// Turns this piece into a black Contagious piece. Whatever the old kind attached is removed
	/// first: bomb, rocket and chameleon children under child 0 with their subscriptions, or the
	/// super piece's effect object, which sits as child 1 directly under the piece. The sprite
	/// alternates by cell parity: (2,3) sums to 5, odd, so it uses Sprites[Length-6].
	/// </summary>
	public void switchToContagiuos(){
		bool boolReturn=false;
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb || typeOfGem.GemType==GemTypeEnum.FrozenKillerBomb){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			StopCoroutine("ChangeColor");
			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
			Destroy(myTransform.GetChild(1).gameObject);
			boolReturn=true;
			_root_.numberOfSpecial--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Bomb){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			bombCounter=0;
		}
		ParticleSystem partikli=_root_.particleCorrupt;
		partikli.transform.position=myTransform.position+Vector3.back*9;
		partikli.Play();
		
		if(SoundManager.SoundOn){
			_root_.soundMakeInfected.PlayOneShot(_root_.soundMakeInfected.clip);
		}
		pointValue=50;
		Invoke("PlayContagious",Random.Range(0f,0.3f));
		typeOfGem=new Gem(GemColorEnum.Black,GemTypeEnum.Contagious);
		if((targetPlaceInMatrix.x+targetPlaceInMatrix.y)%2==0){
			sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-5];
		} else {
			sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-6];
		}		

		// Losing a super piece frees a numberOfSpecial slot, so CheckMake re-evaluates after the
		// conversion.
		if(boolReturn){
			_root_.CheckMake();
			return;
		}
	}
	
	/// <summary>
	/// Gameplay conversion of a matched piece into a bomb. The cell gets the board effects of a
	/// removed piece (neighbours, jelly, collect goals), then the bomb child is added under child 0
	/// with the gem tint and bombCounter 1. The old kind is torn down after that: a newly parented
	/// object goes last among the siblings, so GetChild(0).GetChild(0) still names the old
	/// attachment. A striped piece fires its line first.
	/// </summary>
	public void switchToBomb(){
		alreadyChecked=false;
		
		toMove=false;
		
		moving=false;
		
		chainSuccessful=false;
		if(!dontNotifyNeighbours){
			_root_.NotifyNeighbours(placeInMatrix);
		}

		if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
			_root_.BreakJelly(placeInMatrix);
		}

		if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
		|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
		|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
			_root_.CollectStuff2(this);
		}

	
		if(SoundManager.SoundOn){
			_root_.soundMakeBomb.PlayOneShot(_root_.soundMakeBomb.clip);
		}
		
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		
		bombChild=Instantiate(
			_root_.regularBomb,
			new Vector3(myTransform.position.x,
			myTransform.position.y,1),Quaternion.identity) as 
			GameObject;
		bombChild.transform.parent=myTransform.GetChild(0);
		bombChild.GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		pointValue=50;
		sprtRenderer.GetComponent<Animation>()["SlatkisBombaKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisBombaKuca");
		
		bombCounter=1;
		
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){

			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.Bomb);
		// Sprite index is color + 6*type; with color 2 and a type value of 3 it reads Sprites[20].
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		dontDestroyThisTurn=true;
	}
	/// <summary>
	/// x==2 is the setup path used by OfarbajSe: it skips the neighbour, jelly and collect effects
	/// and dontDestroyThisTurn and sets dontShuffle. Other values behave like the parameterless
	/// overload, except that the chain and movement flags are left as they are.
	/// </summary>
	public void switchToBomb( int x){
		if(x!=2){
			if(!dontNotifyNeighbours){
				_root_.NotifyNeighbours(placeInMatrix);
			}
		} else {
			dontShuffle=true;
		}
		
		if(x!=2){
			if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
				_root_.BreakJelly(placeInMatrix);
			}
		
				
			if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
			|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
			|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
				_root_.CollectStuff2(this);
			}
		}
		if(SoundManager.SoundOn){
			_root_.soundMakeBomb.PlayOneShot(_root_.soundMakeBomb.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		
		bombChild=Instantiate(
			_root_.regularBomb,
			new Vector3(myTransform.position.x,
			myTransform.position.y,1),Quaternion.identity) as 
			GameObject;
		
		bombChild.transform.parent=myTransform.GetChild(0);
		
		bombChild.GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		pointValue=50;
		sprtRenderer.GetComponent<Animation>()["SlatkisBombaKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisBombaKuca");
		
		bombCounter=1;
		
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){

			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.Bomb);
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		if(x!=2){
			dontDestroyThisTurn=true;
		}
	}

		
	/// <summary>
	/// Super piece setup used by OfarbajSe(int,int). DisableMake and numberOfSpecial++ are paired
	/// with the decrement and EnableMake when a super piece is removed in Update or leaves through
	/// AnimateOneUp. Frozen layers are cleared along with the other attachments, and the effect
	/// object is parented to the piece itself rather than child 0.
	/// </summary>
	public void switchToSpecial2(){
	
		_root_.DisableMake();
		_root_.numberOfSpecial++;
		
		if(SoundManager.SoundOn){
			_root_.soundMakeSuper.PlayOneShot(_root_.soundMakeSuper.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		
		pointValue=100;
		
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
			
		}
		if(typeOfGem.GemType==GemTypeEnum.Frozen){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			
		}
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		
		typeOfGem=new Gem(GemColorEnum.White,GemTypeEnum.SpecialSuper);
		sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-7];

		((GameObject)Instantiate(
			_root_.specialAnimation,myTransform.position,
			Quaternion.identity)).transform.parent=myTransform;
		dontDestroyThisTurn=true;
		
	}
	
	/// <summary>
	/// Setup variant used by the other two OfarbajSe overloads: it also breaks jelly and sets
	/// dontShuffle, but does not set dontDestroyThisTurn and does not notify neighbours or collect.
	/// </summary>
	public void switchToSpecial3(){
		_root_.DisableMake();
		_root_.numberOfSpecial++;
		
		dontShuffle=true;
		
		if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
			_root_.BreakJelly(placeInMatrix);
		}
		
		if(SoundManager.SoundOn){
			_root_.soundMakeSuper.PlayOneShot(_root_.soundMakeSuper.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		
		pointValue=100;
		
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
			
		}
		if(typeOfGem.GemType==GemTypeEnum.Frozen){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			
		}
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		
		typeOfGem=new Gem(GemColorEnum.White,GemTypeEnum.SpecialSuper);
		sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-7];
		((GameObject)Instantiate(
		_root_.specialAnimation,myTransform.position,
		Quaternion.identity)).transform.parent=myTransform;
		
	}

	
	/// <summary>
	/// Gameplay path to a super piece: full board effects of a removed piece (neighbours, jelly,
	/// collect), then the same teardown and white SpecialSuper setup as the other two variants, and
	/// it is spared for the rest of the move.
	/// </summary>
	public void switchToSpecial(){
		Debug.Log(":AXDJDEEEEEEEEEEEEEEEEEEEEE");
	
		_root_.DisableMake();
		_root_.numberOfSpecial++;
		
		if(!dontNotifyNeighbours){
			_root_.NotifyNeighbours(placeInMatrix);
		}
		if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
			_root_.BreakJelly(placeInMatrix);
		}
		if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
		|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
		|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
			_root_.CollectStuff2(this);
		}
		if(SoundManager.SoundOn){
			_root_.soundMakeSuper.PlayOneShot(_root_.soundMakeSuper.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		
		pointValue=100;
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		if(typeOfGem.GemType==GemTypeEnum.Frozen){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

		}
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		typeOfGem=new Gem(GemColorEnum.White,GemTypeEnum.SpecialSuper);
		
		sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-7];
		((GameObject)Instantiate(
		_root_.specialAnimation,myTransform.position,
		Quaternion.identity)).transform.parent=myTransform;
		dontDestroyThisTurn=true;
	}
		
	/// <summary>
	/// Gameplay conversion to a horizontal striped piece. A piece that already was horizontal or
	/// vertical fires its own line before it is replaced.
	/// </summary>
	public void switchToSpecialHorizontal(){
		
		if(!dontNotifyNeighbours){
			_root_.NotifyNeighbours(placeInMatrix);
		}
		if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
			_root_.BreakJelly(placeInMatrix);
		}
		
		
		if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
		|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
		|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
			_root_.CollectStuff2(this);
		}
	
		if(SoundManager.SoundOn){
			_root_.soundMakeStriped.PlayOneShot(_root_.soundMakeStriped.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		pointValue=50;
		sprtRenderer.GetComponent<Animation>()["SlatkisHorizontalnoKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisHorizontalnoKuca");
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.SpecialHorizontal);
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		dontDestroyThisTurn=true;
	}
	
	/// <summary>
	/// x==2 is the setup path: no neighbour, jelly or collect effects, no line firing from an old
	/// striped type and no dontDestroyThisTurn, but dontShuffle is set.
	/// </summary>
	public void switchToSpecialHorizontal(int x){

		if(x!=2){
			if(!dontNotifyNeighbours){
				_root_.NotifyNeighbours(placeInMatrix);
			}
		} else {
			dontShuffle=true;
		}
		if(x!=2){
			if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
				_root_.BreakJelly(placeInMatrix);
			}
			
			
			if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
			|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
			|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
				_root_.CollectStuff2(this);
			}
		}
		
		
		if(SoundManager.SoundOn){
			_root_.soundMakeStriped.PlayOneShot(_root_.soundMakeStriped.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
	
		pointValue=50;
		
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){

			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		sprtRenderer.GetComponent<Animation>()["SlatkisHorizontalnoKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisHorizontalnoKuca");
		if(x!=2){
			if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
				_root_.DestroyHorizontal(placeInMatrix,1,false);
			}
			if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
				_root_.DestroyVertical(placeInMatrix,1,false);
			}
		}
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.SpecialHorizontal);
		
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		if(x!=2){
			dontDestroyThisTurn=true;
		}
	}
	
	/// <summary>
	/// Gameplay conversion to a vertical striped piece, mirroring switchToSpecialHorizontal; an old
	/// striped type fires its line before it is replaced.
	/// </summary>
	public void switchToSpecialVertical(){
		if(!dontNotifyNeighbours){
			_root_.NotifyNeighbours(placeInMatrix);
		}
		
		if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
			_root_.BreakJelly(placeInMatrix);
		}
		
		if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
		|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
		|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
			_root_.CollectStuff2(this);
		}

		
		if(SoundManager.SoundOn){
			_root_.soundMakeStriped.PlayOneShot(_root_.soundMakeStriped.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		pointValue=50;
		sprtRenderer.GetComponent<Animation>()["SlatkisVertikalnoKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisVertikalnoKuca");
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){

			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			_root_.DestroyHorizontal(placeInMatrix,1,false);
		}
		
		if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			_root_.DestroyVertical(placeInMatrix,1,false);
		}
		
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.SpecialVertical);
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		dontDestroyThisTurn=true;
	}
	
	/// <summary>
	/// x==2 is the setup path with the same omissions as switchToSpecialHorizontal(int).
	/// </summary>
	public void switchToSpecialVertical(int x){
		if(x!=2){
			if(!dontNotifyNeighbours){
				_root_.NotifyNeighbours(placeInMatrix);
			}
		} else {
			dontShuffle=true;
		}
		
		
		if(SoundManager.SoundOn){
			_root_.soundMakeStriped.PlayOneShot(_root_.soundMakeStriped.clip);
		}
		
		if(myTransform!=null){
			_root_.particleSpecial.transform.position=myTransform.position;
			_root_.particleSpecial.Play();
		}
		pointValue=50;
		if(x!=2){
			if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
				_root_.BreakJelly(placeInMatrix);
			}
			
			
			if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
			|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
			|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
				_root_.CollectStuff2(this);
			}
		}
		sprtRenderer.GetComponent<Animation>()["SlatkisVertikalnoKuca"].layer=2;
		sprtRenderer.GetComponent<Animation>().Play("SlatkisVertikalnoKuca");
		if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			InGameManager.EndOfMove-=KrajPoteza;
			_root_.bombOnScreen--;
		}
		if(typeOfGem.GemType==GemTypeEnum.Rocket){
			
			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
			Destroy(myTransform.GetChild(0).GetChild(0));
			sprtRenderer.enabled=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Chameleon){

			Destroy(myTransform.GetChild(0).GetChild(0).gameObject);

			InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
		}
		if(x!=2){
			if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
				_root_.DestroyHorizontal(placeInMatrix,1,false);
			}
			
			if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
				_root_.DestroyVertical(placeInMatrix,1,false);
			}
		}
		typeOfGem=new Gem(typeOfGem.GemColor,GemTypeEnum.SpecialVertical);
		sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		if(x!=2){
			dontDestroyThisTurn=true;
		}
	}
	
	/// <summary>
	/// A hit on a frozen piece removes the ice: the manager queues frozen particles at this spot,
	/// the type becomes Regular at 10 points and the frozen layer child is destroyed when one
	/// exists.
	/// </summary>
	public void Unfreeze(){
		if(typeOfGem.gemType==GemTypeEnum.Frozen){
			_root_.positionForFrozenParticles.Add(myTransform.position);
			_root_.AnimatorFrozenController();
			if(SoundManager.SoundOn){
				_root_.soundDestroyFrozen.PlayOneShot(_root_.soundDestroyFrozen.clip);
			}
			pointValue=10;
			typeOfGem.GemType=GemTypeEnum.Regular;
						
			if(myTransform.GetChild(0).childCount>0){
				Destroy(myTransform.GetChild(0).GetChild(0).gameObject);
			}
		}
	}
	/// <summary>
	/// A hit on a frozen killer bomb leaves a plain killer bomb. The frozen layer was parented
	/// after the bomb object, so it sits at index 1 under child 0.
	/// </summary>
	public void UnfreezeBomb(){
		if(typeOfGem.gemType==GemTypeEnum.FrozenKillerBomb){
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			if(SoundManager.SoundOn){
				_root_.soundDestroyFrozen.PlayOneShot(_root_.soundDestroyFrozen.clip);
			}
			pointValue=100;
			typeOfGem.GemType=GemTypeEnum.KillerBomb;
			sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor];
			if(myTransform.GetChild(0).childCount>0){
				Destroy(myTransform.GetChild(0).GetChild(1).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Starts ShuffleMoveOutRestart for a restart.
	/// </summary>
	public void MoveOutRestart(int wait){
		StartCoroutine("ShuffleMoveOutRestart",wait);
	}
	
	/// <summary>
	/// wait is in hundredths of a second, so 25 waits 0.25 s. The piece then slides at 15 units per
	/// second to pozitionOutside and destroys itself there. MoveTowards returns the target exactly
	/// on the last step, so the equality test ends the loop.
	/// </summary>
	IEnumerator ShuffleMoveOutRestart(int wait){
		yield return new WaitForSeconds(wait*0.01f);
		while(myTransform.position!=InGameManager.pozitionOutside){
			myTransform.position=Vector3.MoveTowards(myTransform.position,InGameManager.pozitionOutside,15*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
		Destroy(gameObject);
	}
	
		
	/// <summary>
	/// Cancels the outward slide of a restart and brings the piece back to its cell.
	/// </summary>
	public void MoveBackRestart(){
		StopCoroutine("ShuffleMoveOutRestart");
		StartCoroutine("ShuffleMoveBackRestart");
	}
	
	IEnumerator ShuffleMoveBackRestart(){
		yield return new WaitForSeconds(0.5f);
		Vector3 novpolozaj;
		// Jelly pieces return at z 0.1, the depth OfarbajSe gives them with Translate(0,0,0.1f).
		if(typeOfGem.GemType==GemTypeEnum.Jelly || typeOfGem.GemType==GemTypeEnum.Jelly2){
			novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,0.1f);
		} else {
			novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,0.0f);
		}
		yield return null;
		while(myTransform.position!=novpolozaj){
			myTransform.position=Vector3.MoveTowards(myTransform.position,novpolozaj,20*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
		
	}
	
	
	/// <summary>
	/// Adds the piece to movingGems for a shuffle; ShuffleMoveBack removes it again once it is
	/// home.
	/// </summary>
	public void MoveOut(int wait){
		
		InGameManager.movingGems.Add(this);
		StartCoroutine("ShuffleMoveOut",wait);
	}
	
	/// <summary>
	/// Adds the piece to movingGems for a leaf shuffle; ShuffleMoveBackLeaf or
	/// ShuffleMoveBackLeafRegular removes it again.
	/// </summary>
	public void MoveOutLeaf(int wait){
		
		InGameManager.movingGems.Add(this);
		StartCoroutine("ShuffleMoveOutLeaf",wait);
	}
	
	IEnumerator ShuffleMoveOut(int wait){
		yield return new WaitForSeconds(wait*0.01f);
		while(myTransform.position!=InGameManager.pozitionOutside){
			myTransform.position=Vector3.MoveTowards(myTransform.position,InGameManager.pozitionOutside,15*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
	}
	
	/// <summary>
	/// The leaf variant jumps to pozitionOutsideLeaf after the delay instead of sliding.
	/// </summary>
	IEnumerator ShuffleMoveOutLeaf(int wait){
		yield return new WaitForSeconds(wait*0.01f);
		myTransform.position=InGameManager.pozitionOutsideLeaf;
	}
	public void MoveBack() {
		StopCoroutine("ShuffleMoveOut");
		StartCoroutine("ShuffleMoveBack");
	}
	
	public void MoveBackLeaf() {
		StopCoroutine("ShuffleMoveOut");
		StartCoroutine("ShuffleMoveBackLeaf");
	}
	
	public void MoveBackLeafRegular() {
		StopCoroutine("ShuffleMoveOut");
		StartCoroutine("ShuffleMoveBackLeafRegular");
	}
	
	/// <summary>
	/// Slides back at 20 units per second to its target cell at z 0 and only then leaves
	/// movingGems.
	/// </summary>
	IEnumerator ShuffleMoveBack() {
		Vector3 novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,0.0f);
		yield return null;
		while(myTransform.position!=novpolozaj){
			myTransform.position=Vector3.MoveTowards(myTransform.position,novpolozaj,20*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
		InGameManager.movingGems.Remove(this);
	}

	/// <summary>
	/// Returns to z 0.1, leaves movingGems and plays the landing animation one frame later.
	/// </summary>
	IEnumerator ShuffleMoveBackLeaf() {
		Vector3 novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,0.1f);
		yield return null;
		while(myTransform.position!=novpolozaj){
			myTransform.position=Vector3.MoveTowards(myTransform.position,novpolozaj,20*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
		InGameManager.movingGems.Remove(this);
		yield return null;
		sprtRenderer.GetComponent<Animation>().Play("Slatkis pad1");
	}
	
	/// <summary>
	/// Same return as ShuffleMoveBackLeaf but to z 0, for pieces that are not layered like jelly.
	/// </summary>
	IEnumerator ShuffleMoveBackLeafRegular() {
		Vector3 novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,0f);
		yield return null;
		while(myTransform.position!=novpolozaj){
			myTransform.position=Vector3.MoveTowards(myTransform.position,novpolozaj,20*Time.deltaTime);
			yield return new WaitForSeconds(0.001f);
		}
		InGameManager.movingGems.Remove(this);
		yield return null;
		sprtRenderer.GetComponent<Animation>().Play("Slatkis pad1");
	}
	
	//Shuffle: the gem goes straight to its new cell (column,row), already set in mainMatrix, and leaves movingGems
	//(where the shuffle may have put it more than once) on arrival; Update's falling code leaves it alone meanwhile
	public void MoveToAnotherPosition(int column,int row){
		targetPlaceInMatrix=new Vector2(column,row);
		moving=false;
		StopCoroutine("ShuffleMoveToPosition");
		StartCoroutine("ShuffleMoveToPosition");
	}

	IEnumerator ShuffleMoveToPosition(){
		// The current z is kept, so jelly and other layered pieces stay at their depth while they
		// slide.
		Vector3 novpolozaj=new Vector3(targetPlaceInMatrix.x,targetPlaceInMatrix.y,myTransform.position.z);
		while(myTransform.position!=novpolozaj){
			myTransform.position=Vector3.MoveTowards(myTransform.position,novpolozaj,20*Time.deltaTime);
			yield return null;
		}
		placeInMatrix=targetPlaceInMatrix;
		// placeInMatrix is updated only on arrival, and checkChains then asks the manager to look
		// for matches on the shuffled board.
		InGameManager.movingGems.RemoveAll(gem => gem==this);
		_root_.checkChains=true;
	}

	/// <summary>
	/// A hit removes one stone layer: Stone3 becomes Stone2 and Stone2 becomes Stone. A plain Stone
	/// is set up for removal as the first of a chain, so Update destroys it on frame 14 (counter
	/// above 1*3+10). The checks run Stone, Stone2, Stone3 in that order, so a layer changed by one
	/// branch is not caught again by an earlier branch in the same call.
	/// </summary>
	public void BreakStone(){
		if(SoundManager.SoundOn){
			_root_.soundDestroyStone.PlayOneShot(_root_.soundDestroyStone.clip);
		}
		pointValue=10;
		if(typeOfGem.GemType==GemTypeEnum.Stone){
			if(_root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)){
				_root_.CollectStuff(this);	
			}
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			moving=true;
			chainSuccessful=true;
			alreadyChecked=true;
			numberInChain=1;
			InGameManager.movingGems.Add(this);
			canDrop=true;
		}
		if(typeOfGem.GemType==GemTypeEnum.Stone2){
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			typeOfGem.GemType=GemTypeEnum.Stone;
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-4];
			canDrop=true;
		
		}
		if(typeOfGem.GemType==GemTypeEnum.Stone3){
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-3];
			typeOfGem.GemType=GemTypeEnum.Stone2;
			canDrop=true;

		}
	}
	
	/// <summary>
	/// The checks run 3, 2, 1, so one call strips every layer: from 3 it calls UnlockedAnotherLock
	/// twice and then sets up the removal; from 2 once before the removal.
	/// </summary>
	public void BreakItemProtectionFull(){
		if(SoundManager.SoundOn){
			_root_.soundDestroyStone.PlayOneShot(_root_.soundDestroyStone.clip);
		}

		pointValue=10;
		if(saveItemProtection==3){
			saveItemProtection--;
			_root_.UnlockedAnotherLock();

		}
		if(saveItemProtection==2){
			saveItemProtection--;
			_root_.UnlockedAnotherLock();

		}
		if(saveItemProtection==1){
			saveItemProtection--;
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			moving=true;
			chainSuccessful=true;
			alreadyChecked=true;
			numberInChain=1;
			InGameManager.movingGems.Add(this);
			canDrop=true;
		}		
	}
	
		/// <summary>
		/// The checks run 1, 2, 3, so one call removes exactly one layer: 3 becomes 2 with
		/// Sprites[Length-3], 2 becomes 1 with Sprites[Length-4], and 1 sets up the removal.
		/// </summary>
		public void BreakItemProtection(){
		if(SoundManager.SoundOn){
			_root_.soundDestroyStone.PlayOneShot(_root_.soundDestroyStone.clip);
		}

		pointValue=10;
		
		if(saveItemProtection==1){
			saveItemProtection--;
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			moving=true;
			chainSuccessful=true;
			alreadyChecked=true;
			numberInChain=1;
			InGameManager.movingGems.Add(this);
			canDrop=true;
		}
		if(saveItemProtection==2){
			saveItemProtection--;
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-4];
			canDrop=true;
		
		}
		if(saveItemProtection==3){
			saveItemProtection--;
			_root_.positionForStoneParticles.Add(myTransform.position);
			_root_.AnimatorStoneController();
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-3];
			canDrop=true;

		}
	}
	
	/// <summary>
	/// Hint animation on layer 3, above the landing and effect animations on lower layers.
	/// </summary>
	public void AnimateTip(){
		sprtRenderer.GetComponent<Animation>()["animirajTip"].layer=3;
		sprtRenderer.GetComponent<Animation>().Play("animirajTip");
	}
	
	/// <summary>
	/// Resets what the hint animation may leave behind: the sprite child at 0.93 scale, the piece
	/// at scale 1 and an untinted sprite.
	/// </summary>
	public void StopAnimTip(){
		sprtRenderer.transform.localScale=Vector3.one*0.93f;
			
		sprtRenderer.GetComponent<Animation>().Stop("animirajTip");
		myTransform.localScale=Vector3.one;
		sprtRenderer.color=Color.white;
	}
	
	/// <summary>
	/// A bomb that landed after its first blast leaves movingGems, waits until every other piece
	/// has settled and then re-arms as a one-piece chain with numberInChain 0. Update then fires
	/// its second blast at once. killBomb and destroyBombAgain are cleared once it is armed.
	/// </summary>
	IEnumerator WaitToBomb(){
		InGameManager.movingGems.Remove(this);
		while(InGameManager.movingGems.Count!=0){
			yield return null;
			yield return null;
		}
		chainSuccessful=true;
		moving=true;
		numberInChain=0;
		alreadyChecked=true;
		InGameManager.movingGems.Add(this);
		_root_.checkHoles=true;
		InGameManager.killBomb=false;
		_root_.destroyBombAgain=false;
		
	}

	/// <summary>
	/// Called by Invoke two thirds into the teleport animation, or at once at the end of the game:
	/// the piece jumps to the sign-flipped waypoint and heads for the next one at falling speed.
	/// </summary>
	void SetTeleport(){
		teleporting=false;
		speed=InGameManager.fallingSpeed;
		placeInMatrix=Path[currentPointOnPath++];
	}
	
	/// <summary>
	/// Dims the sprite to 30% grey while selected; Dead, frozen, Stone, DeadMoveThrough and
	/// SaveThings pieces keep their color either way.
	/// </summary>
	public void Select(bool toSelect){
		if(typeOfGem.gemType!=GemTypeEnum.Dead && typeOfGem.gemType!=GemTypeEnum.FrozenKillerBomb && typeOfGem.gemType!=GemTypeEnum.Frozen 
			&& typeOfGem.gemType!=GemTypeEnum.Stone && typeOfGem.GemType!=GemTypeEnum.DeadMoveThrough && typeOfGem.gemType!=GemTypeEnum.SaveThings){
			if(toSelect){
				
				sprtRenderer.color=new Color(0.3f,0.3f,0.3f,1);
	
	
			}  else {
				
				sprtRenderer.color=Color.white;
			}
		}
	}
	

	
	/// <summary>
	/// Starts a drag when input is allowed, the game is running and the piece can be moved; the
	/// cell is stored in InGameManager.currentClick for MouseEnterClick.
	/// </summary>
	void MouseDownClick(){
		if(InGameManager.allowMove && !InGameManager.endOfGame && !_root_.readyToFinish
			&& typeOfGem.GemType!=GemTypeEnum.Contagious 
			&& !typeOfGem.IsStone()
			&& typeOfGem.GemType!=GemTypeEnum.DeadMoveThrough
			&& typeOfGem.GemType!=GemTypeEnum.FrozenKillerBomb
			&& typeOfGem.GemType!=GemTypeEnum.Frozen
			&& typeOfGem.GemType!=GemTypeEnum.Dead){
			_root_.SelectGem(placeInMatrix,true);
			
			InGameManager.currentClick=placeInMatrix;
			InGameManager.clickStarted=true;
			Select(true);
		}
	}
	/// <summary>
	/// While the button is held, entering a different cell that is exactly one step away (diagonals
	/// measure about 1.41) and holds a movable piece completes the swap request. Any other entered
	/// cell cancels the drag and deselects the starting piece. currentClick goes to (-1,-1) either
	/// way.
	/// </summary>
	void MouseEnterClick(){
		if(Input.GetMouseButton(0) && InGameManager.clickStarted){
			if(InGameManager.allowMove){
				
				if(placeInMatrix!=InGameManager.currentClick){
					if(typeOfGem.GemType!=GemTypeEnum.Dead && 
						typeOfGem.GemType!=GemTypeEnum.Contagious && 
						!typeOfGem.IsLikeStone() && 
						typeOfGem.GemType!=GemTypeEnum.FrozenKillerBomb && 
						typeOfGem.GemType!=GemTypeEnum.Frozen && 
						typeOfGem.GemType!=GemTypeEnum.DeadMoveThrough && 
						Vector2.Distance(placeInMatrix,InGameManager.currentClick)==1){
						_root_.SelectGem(placeInMatrix,false);					
						InGameManager.clickStarted=false;
						InGameManager.currentClick=-Vector2.one;	
					} else {
						if(InGameManager.currentClick.x!=-1){
							if(_root_.mainMatrix[(int)InGameManager.currentClick.x,(int)InGameManager.currentClick.y]!=null){
								_root_.mainMatrix[(int)InGameManager.currentClick.x,(int)InGameManager.currentClick.y].Select(false);	
							}
						}
						InGameManager.currentClick=-Vector2.one;
					}
				}	
			}
		}
	}
	/// <summary>
	/// Releasing over the starting cell undoes its dimming; the drag state is cleared in every
	/// case.
	/// </summary>
	void MouseUpClick(){
		
		if(InGameManager.currentClick==placeInMatrix){
				Select(false);
		}
		InGameManager.currentClick=-Vector2.one;
		InGameManager.clickStarted=false;
	}
	
	/// <summary>
	/// Builds the Gem from a color index and a type string and derives movable and canDrop from it.
	/// </summary>
	public void SetType(int boja,string tip){
		typeOfGem=new Gem(boja,tip);
		movable=typeOfGem.CanBeMoved();
		canDrop=typeOfGem.CanDrop();
		
	}
	
	/// <summary>
	/// Recolors the piece, keeps its type and builds that type's visuals. Kinds without color use
	/// black, and ResourcesDrop takes boja as its amount. The fallback sprite is Sprites[color +
	/// 6*type].
	/// </summary>
	public void OfarbajSe(int boja){
		
		typeOfGem.gemColor=(GemColorEnum)boja;
		movable=typeOfGem.CanBeMoved();
		canDrop=typeOfGem.CanDrop();
		if(typeOfGem.GemType==GemTypeEnum.SaveThings){
			typeOfGem.GemColor=GemColorEnum.Black;
		
		} else if(typeOfGem.GemType==GemTypeEnum.MedKit){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.medKitObject,new Vector3(myTransform.position.x,myTransform.position.y,16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
		
		} else if(typeOfGem.GemType==GemTypeEnum.ResourcesDrop){
			resourcesCount=boja;
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			((GameObject)Instantiate(_root_.resourcesNumber,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			myTransform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text=resourcesCount.ToString();
		} else if(typeOfGem.GemType==GemTypeEnum.Key){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.keyObject,new Vector3(myTransform.position.x,myTransform.position.y,
			16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
		
		} else if(typeOfGem.GemType==GemTypeEnum.Stone){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-4];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Stone2){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-3];
			typeOfGem.GemColor=GemColorEnum.Black;

		} else if(typeOfGem.GemType==GemTypeEnum.Stone3){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-2];
			typeOfGem.GemColor=GemColorEnum.Black;
	
		}else if(typeOfGem.GemType==GemTypeEnum.Contagious){
			typeOfGem.GemColor=GemColorEnum.Black;
			pointValue=50;
			Invoke("PlayContagious",Random.Range(0f,0.3f));
			// Infected pieces alternate sprites by cell parity: (1,1) sums to 2, even, so it gets
			// Sprites[Length-5].
			if((targetPlaceInMatrix.x+targetPlaceInMatrix.y)%2==0){
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-5];
			} else {
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-6];
			}	
		} else if(typeOfGem.GemType==GemTypeEnum.DeadMoveThrough){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			// Pieces pushed to -0.1 z draw in front of pieces at z 0; jelly goes to +0.1 behind
			// them.
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Dead){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			myTransform.Translate(0,0,-0.1f);
		
		} else if(typeOfGem.GemType==GemTypeEnum.DropDown){
			// A spawned DropDown piece moves one from the pending count to the on-screen count.
			_root_.bringDownNumberToSpawn--;
			_root_.bringDownOnScreen++;
		 	sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-8];
			((GameObject)Instantiate(_root_.dropDownElement,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;		
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Jumper){
			((GameObject)Instantiate(_root_.jumperPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			20),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;
			sprtRenderer.GetComponent<Animation>().Play("JumperIdle");
			myTransform.Translate(0,0,-0.1f);
			// A jumper placed during play sits out the current move; during a restart or at the
			// end of the game it can jump on the next raise.
			if(!_root_.restarting && !InGameManager.endOfGame){
				jumpThisTurn=true;
			}
			InGameManager.EndOfMoveRocket+=JumpOnNext;
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			switchToSpecialVertical(2);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			switchToSpecialHorizontal(2);
		} else if(typeOfGem.GemType==GemTypeEnum.Bomb){
			switchToBomb(2);
		} else if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
			bombChild=	(GameObject)Instantiate(
				_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
					-1),Quaternion.identity);
			bombChild.transform.parent=myTransform.GetChild(0);
			// The countdown text is written only when a value other than the -2 default has been
			// given.
			if(bombValue!=-2){
				myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
			}
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		} else if(typeOfGem.GemType==GemTypeEnum.Rocket){
			ActivateRocket();
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.rocketPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=
				_root_.Sprites[(int)typeOfGem.GemColor+30];
		} else if(typeOfGem.GemType==GemTypeEnum.FrozenKillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
				bombChild=	(GameObject)Instantiate(
					_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
						-1),Quaternion.identity);
				bombChild.transform.parent=myTransform.GetChild(0);
				if(bombValue!=-2){
					myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
				}
				myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
			switchToSpecial3();
		} else if(typeOfGem.GemType==GemTypeEnum.MagicBreaker){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			typeOfGem.GemColor=GemColorEnum.Black;
		} else if(typeOfGem.GemType==GemTypeEnum.Jelly){
			sprtRenderer.sprite=_root_.jellySpriteSingle;
			sprtRenderer.color=Color.white;
			myTransform.Translate(0,0,0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Jelly2){
			sprtRenderer.sprite=_root_.jellySpriteDouble;
			sprtRenderer.color=Color.white;
			myTransform.Translate(0,0,0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Frozen){
			sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor];
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			((GameObject)Instantiate(_root_.chameleonMarkPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			sprtRenderer.sprite= _root_.Sprites[(int)typeOfGem.GemColor];
			ActivateChameleon();
		} else {
		  	sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		}
	}

	/// <summary>
	/// Same setup as OfarbajSe(int) but for a new Gem built from numeric color and type codes; type
	/// code 21 is always built with color 7, whatever boja says.
	/// </summary>
	public void OfarbajSe(int boja,int tip){
	
		if(tip==21){
			typeOfGem=new Gem(7,tip);
		} else {
			typeOfGem=new Gem(boja,tip);
		}
		movable=typeOfGem.CanBeMoved();
		canDrop=typeOfGem.CanDrop();
		if(typeOfGem.GemType==GemTypeEnum.SaveThings){
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.MedKit){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.medKitObject,new Vector3(myTransform.position.x,myTransform.position.y,16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.ResourcesDrop){
			resourcesCount=boja;
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			((GameObject)Instantiate(_root_.resourcesNumber,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			
			// The level's sprite from MapSceneScript goes on the first grandchild of the resources
			// prefab, and the amount text on the next two nested children.
			myTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=
				MapSceneScript.activeObject.ReturnLevelSprite(InGameManager.LoadLevel);
			myTransform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text=resourcesCount.ToString();
			myTransform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text=resourcesCount.ToString();
		} else if(typeOfGem.GemType==GemTypeEnum.Key){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.keyObject,new Vector3(myTransform.position.x,myTransform.position.y,
			16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
		
		} else if(typeOfGem.GemType==GemTypeEnum.Stone){
			// Stones are turned by (x+y)*90 degrees, so cell (1,2) turns 270 degrees.
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-4];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Stone2){
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-3];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Stone3){
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-2];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Contagious){
			pointValue=50;
			typeOfGem.GemColor=GemColorEnum.Black;
			Invoke("PlayContagious",Random.Range(0f,0.3f));
			if((targetPlaceInMatrix.x+targetPlaceInMatrix.y)%2==0){
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-5];
			} else {
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-6];
			}
			
		} else if(typeOfGem.GemType==GemTypeEnum.DeadMoveThrough){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Rocket){
			ActivateRocket();
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.rocketPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=
				_root_.Sprites[(int)typeOfGem.GemColor+30];
		} else if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			((GameObject)Instantiate(_root_.chameleonMarkPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			sprtRenderer.sprite= _root_.Sprites[(int)typeOfGem.GemColor];
			ActivateChameleon();
		} else if(typeOfGem.GemType==GemTypeEnum.Dead){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.DropDown){
			_root_.bringDownNumberToSpawn--;
			_root_.bringDownOnScreen++;
		 	sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-8];
			((GameObject)Instantiate(_root_.dropDownElement,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;		
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Jumper){
				sprtRenderer.GetComponent<Animation>().Play("JumperIdle");
			((GameObject)Instantiate(_root_.jumperPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			20),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;
			myTransform.Translate(0,0,-0.1f);
			if(!_root_.restarting && !InGameManager.endOfGame){
				jumpThisTurn=true;
			}
			InGameManager.EndOfMoveRocket+=JumpOnNext;
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			switchToSpecialVertical(2);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			switchToSpecialHorizontal(2);
		} else if(typeOfGem.GemType==GemTypeEnum.Bomb){
			switchToBomb(2);
		} else if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
			bombChild=	(GameObject)Instantiate(
				_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
					16),Quaternion.identity);
			bombChild.transform.parent=myTransform.GetChild(0);
			if(bombValue!=-2){
				myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
			}
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
		} else if(typeOfGem.GemType==GemTypeEnum.FrozenKillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
			bombChild=	(GameObject)Instantiate(
				_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
					16),Quaternion.identity);
			bombChild.transform.parent=myTransform.GetChild(0);
			if(bombValue!=-2){
				myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
			}
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
			// The numeric overload builds super pieces with switchToSpecial2, which also sets
			// dontDestroyThisTurn; the other two overloads use switchToSpecial3.
			switchToSpecial2();
		} else if(typeOfGem.GemType==GemTypeEnum.MagicBreaker){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			typeOfGem.GemColor=GemColorEnum.Black;
		} else if(typeOfGem.GemType==GemTypeEnum.Jelly){
			sprtRenderer.sprite=_root_.jellySpriteSingle;
			myTransform.Translate(0,0,0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Jelly2){
			sprtRenderer.sprite=_root_.jellySpriteDouble;
			myTransform.Translate(0,0,0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Frozen){
			sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor];
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else {
		  	sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		}
	}
	

	/// <summary>
	/// Setup from a color index and a type string. For jumpers, any type string other than "J" is
	/// passed on to SetJumperColor to take a goal color.
	/// </summary>
	public void OfarbajSe(int boja,string tip){
	
		typeOfGem=new Gem(boja,tip);
		movable=typeOfGem.CanBeMoved();
		canDrop=typeOfGem.CanDrop();
		if(typeOfGem.GemType==GemTypeEnum.SaveThings){
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.MedKit){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.medKitObject,new Vector3(myTransform.position.x,myTransform.position.y,16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.ResourcesDrop){
			resourcesCount=boja;
			// ResourcesDrop keeps its base sprite visible here and shows the level's sprite on it,
			// with the amount on the prefab's first child and its child.
			sprtRenderer.sprite=
				 MapSceneScript.activeObject.ReturnLevelSprite(InGameManager.LoadLevel);
			typeOfGem.GemColor=GemColorEnum.Black;
			((GameObject)Instantiate(_root_.resourcesNumber,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			myTransform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text=resourcesCount.ToString();
			myTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text=resourcesCount.ToString();
		} else if(typeOfGem.GemType==GemTypeEnum.Key){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.keyObject,new Vector3(myTransform.position.x,myTransform.position.y,
			16),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Frozen){
			sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor];
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else if(typeOfGem.GemType==GemTypeEnum.Stone){
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-4];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Stone2){
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-3];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Stone3){
			sprtRenderer.transform.Rotate(0,0,(targetPlaceInMatrix.x+targetPlaceInMatrix.y)*90);
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-2];
			typeOfGem.GemColor=GemColorEnum.Black;
			
		} else if(typeOfGem.GemType==GemTypeEnum.Contagious){
			pointValue=50;
			typeOfGem.GemColor=GemColorEnum.Black;
			Invoke("PlayContagious",Random.Range(0f,0.3f));
			if((targetPlaceInMatrix.x+targetPlaceInMatrix.y)%2==0){
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-5];
			} else {
				sprtRenderer.sprite=_root_.Sprites[_root_.Sprites.Length-6];
			}
			
		} else if(typeOfGem.GemType==GemTypeEnum.DeadMoveThrough){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Rocket){
			sprtRenderer.enabled=false;
			((GameObject)Instantiate(_root_.rocketPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite=
				_root_.Sprites[(int)typeOfGem.GemColor+30];
			ActivateRocket();
		} else if(typeOfGem.GemType==GemTypeEnum.Chameleon){
			((GameObject)Instantiate(_root_.chameleonMarkPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			sprtRenderer.sprite= _root_.Sprites[(int)typeOfGem.GemColor];
			ActivateChameleon();
		} else if(typeOfGem.GemType==GemTypeEnum.Dead){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			sprtRenderer.enabled=false;
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.sortingOrder=-2;
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.DropDown){
			_root_.bringDownNumberToSpawn--;
			_root_.bringDownOnScreen++;
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-8];
			((GameObject)Instantiate(_root_.dropDownElement,new Vector3(myTransform.position.x,myTransform.position.y,
			0),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;		
			myTransform.Translate(0,0,-0.1f);
		} else if(typeOfGem.GemType==GemTypeEnum.Jumper){
				sprtRenderer.GetComponent<Animation>().Play("JumperIdle");
			((GameObject)Instantiate(_root_.jumperPrefab,new Vector3(myTransform.position.x,myTransform.position.y,
			20),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
			typeOfGem.GemColor=GemColorEnum.Black;
			sprtRenderer.enabled=false;
			myTransform.Translate(0,0,-0.1f);
			if(!_root_.restarting || InGameManager.endOfGame){
				jumpThisTurn=true;
			}
			InGameManager.EndOfMoveRocket+=JumpOnNext;
			if(tip!="J"){
				StartCoroutine(SetJumperColor(tip));
			}
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
			switchToSpecialVertical(2);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
			switchToSpecialHorizontal(2);
		} else if(typeOfGem.GemType==GemTypeEnum.Bomb){
			switchToBomb(2);
		} else if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
			bombChild=	(GameObject)Instantiate(
				_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
					16),Quaternion.identity);
			bombChild.transform.parent=myTransform.GetChild(0);
			if(bombValue!=-2){
				myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
			}
		} else if(typeOfGem.GemType==GemTypeEnum.FrozenKillerBomb){
			sprtRenderer.sprite=_root_.Sprites[(int)typeOfGem.GemColor];
			bombChild=	(GameObject)Instantiate(
				_root_.killerBomb,new Vector3(myTransform.position.x,myTransform.position.y,
					16),Quaternion.identity);
			bombChild.transform.parent=myTransform.GetChild(0);
			if(bombValue!=-2){
				myTransform.GetChild(0).GetChild(0).GetComponentInChildren<TextMesh>().text=bombValue.ToString();
			}
			myTransform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color=typeOfGem.VratiBoju();
			((GameObject)Instantiate(_root_.frozenLayer,new Vector3(myTransform.position.x,myTransform.position.y,
			-1),Quaternion.identity)).transform.parent=myTransform.GetChild(0);
		} else if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
			switchToSpecial3();
		} else if(typeOfGem.GemType==GemTypeEnum.MagicBreaker){
			sprtRenderer.sprite= _root_.Sprites[_root_.Sprites.Length-1];
			typeOfGem.GemColor=GemColorEnum.Black;
		} else {
		  	sprtRenderer.sprite=	_root_.Sprites[(int)typeOfGem.GemColor+6*((int)typeOfGem.GemType)];
		}
	}
	
	/// <summary>
	/// Runs in this order each frame: it returns while a teleport plays, clears dontDestroyThisTurn
	/// when the move ends, runs the fall or the destruction countdown for droppable pieces, and
	/// finally sweeps stray objects at the end of the game.
	/// </summary>
	void Update(){
		if(teleporting){
			return;
		} 
		if(InGameManager.moveEnd){
			dontDestroyThisTurn=false;
		}
		if(canDrop){
			
			
			// Falling mode: moving without a successful chain.
			if(moving && !chainSuccessful){
				bool v=false;
				if(Path==null){
					v=true;
				} else if(Path.Length==0){
					v=true;
				}
				if(v){
					// Straight fall: placeInMatrix moves by speed*deltaTime cells. Falling down,
					// with moveDirection (0,-1), toward row 3 from 5.2, the test -y >= -3 first
					// holds once y is 3 or less, and the x test is 0>=0.
					placeInMatrix+=speed*Time.deltaTime*moveDirection;
					if(placeInMatrix.x*moveDirection.x>=targetPlaceInMatrix.x*moveDirection.x
						&& placeInMatrix.y*moveDirection.y>=targetPlaceInMatrix.y*moveDirection.y){
						if(typeOfGem.GemType!=GemTypeEnum.Jumper){
							sprtRenderer.GetComponent<Animation>()["Slatkis pad"+(Random.Range(0,2)+1)].layer=1;
							sprtRenderer.GetComponent<Animation>().Play("Slatkis pad"+(Random.Range(0,2)+1));
						}
						toMove=false;
						moving=false;
						currentPointOnPath=0;
						// Snapping to the target removes any overshoot from the last frame's step.
						placeInMatrix=targetPlaceInMatrix;
							
							// A bomb landing after its first blast stays in movingGems and waits
							// for its second blast; every other piece leaves movingGems when it
							// lands.
							if(typeOfGem.GemType==GemTypeEnum.Bomb && bombCounter==0){
								alreadyChecked=true;
								InGameManager.killBomb=true;
								StartCoroutine("WaitToBomb");
							} else {
								InGameManager.movingGems.Remove(this);
							}
							
							// A rocket that lands well below the top, or under a teleport, goes
							// back from the fast animation to idle.
							if(typeOfGem.GemType==GemTypeEnum.Rocket){
								if(_root_.teleports!=null){
									if(placeInMatrix.y+3<_root_.numberOfRows || 
										_root_.teleports.ContainsKey(placeInMatrix.x+""+(placeInMatrix.y+1))){
										myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemIdle");
									}
								} else {
									if(placeInMatrix.y+3<_root_.numberOfRows){
										myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemIdle");
									}
								}
							}
					
							// Only the vertical part of the direction is kept for later straight
							// falls.
							moveDirection=new Vector2(0,moveDirection.y);
						
					}
					myTransform.position=new Vector3(placeInMatrix.x,placeInMatrix.y,0);
					
					
					
					// A DropDown piece that comes to rest at its column's bringDownEndPos is
					// collected. Its cell is cleared, its attached child is detached and told to
					// finish and is destroyed 2 s later, and BringDownStuff reports the
					// collection.
					if(typeOfGem.GemType==GemTypeEnum.DropDown){
						if(!moving && Mathf.Abs(
							_root_.bringDownEndPos[(int)myTransform.position.x]
							-(myTransform.localPosition.y))<0.01f){
							_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
							
							GameObject partikli=myTransform.GetChild(0).GetChild(0).gameObject;
							partikli.transform.parent=null;
							partikli.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("finished");
							toMove=false;
							
							_root_.BringDownStuff(this,false);
							Destroy(gameObject);
							markedForDestroy=true;
							Destroy(partikli,2);
							
						}
					}
				} else {
					// Path mode: placeInMatrix moves toward Path[currentPointOnPath] the same way.
					placeInMatrix+=speed*Time.deltaTime*moveDirection;
					// A negative coordinate marks a teleport. Flipping the sign in place means the
					// marker fires only once: (-4,-7) becomes (4,7), speed drops to 0 and
					// SetTeleport later places the piece there.
					if(Path[currentPointOnPath].x<0 || Path[currentPointOnPath].y<0){
						teleporting=true;
						if(typeOfGem.GemType!=GemTypeEnum.Jumper){
							sprtRenderer.GetComponent<Animation>().Play("teleportCandy");
						}
						Path[currentPointOnPath].x=-Path[currentPointOnPath].x;
						Path[currentPointOnPath].y=-Path[currentPointOnPath].y;
						speed=0;
						if(!InGameManager.endOfGame){
							Invoke("SetTeleport",
								sprtRenderer.GetComponent<Animation>()["teleportCandy"].length*2.0f/3);
						} else {
							SetTeleport();
						}
						return;
					}
					if(placeInMatrix.x*moveDirection.x>=Path[currentPointOnPath].x*moveDirection.x
						&& placeInMatrix.y*moveDirection.y>=Path[currentPointOnPath].y*moveDirection.y){

						// The piece landed past the last waypoint. Unlike the straight fall, this
						// branch also writes the piece into mainMatrix at its target.
						if((currentPointOnPath+=1)>=Path.Length){
							// No landing animation plays over the chameleon color change, and
							// after a teleport the landing animation is queued behind the teleport
							// one.
							if(!sprtRenderer.GetComponent<Animation>().IsPlaying("chameleoneColor") 
								&& !sprtRenderer.GetComponent<Animation>().IsPlaying("teleportCandy")){
									if(typeOfGem.GemType!=GemTypeEnum.Jumper){
										sprtRenderer.GetComponent<Animation>()["Slatkis pad"+(Random.Range(0,2)+1)].layer=1;
										sprtRenderer.GetComponent<Animation>().Play("Slatkis pad"+(Random.Range(0,2)+1));
									}
							} else if(sprtRenderer.GetComponent<Animation>().IsPlaying("teleportCandy")){
								if(typeOfGem.GemType!=GemTypeEnum.Jumper){
									sprtRenderer.GetComponent<Animation>()["Slatkis pad"+(Random.Range(0,2)+1)].layer=1;
									sprtRenderer.GetComponent<Animation>().PlayQueued(
										"Slatkis pad"+(Random.Range(0,2)+1)
									);
								}							
							}
							toMove=false;
							moving=false;
							currentPointOnPath=0;
							placeInMatrix=targetPlaceInMatrix;
							_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=this;
							if(typeOfGem.GemType==GemTypeEnum.Bomb && bombCounter==0){
								alreadyChecked=true;
								InGameManager.killBomb=true;
								StartCoroutine("WaitToBomb");
							} else {
								InGameManager.movingGems.Remove(this);
							}
							
							if(typeOfGem.GemType==GemTypeEnum.Rocket){
								if(_root_.teleports!=null){
									if(placeInMatrix.y+3<_root_.numberOfRows || 
										_root_.teleports.ContainsKey(placeInMatrix.x+""+(placeInMatrix.y+1))){
										myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemIdle");
									}
								} else {
									if(placeInMatrix.y+3<_root_.numberOfRows){
										myTransform.GetChild(0).GetChild(0).GetComponent<Animation>().Play("RocketGemIdle");
									}
								}
							}
						} else {
							// Otherwise the next waypoint sets the direction per axis by rounded
							// comparison: from (3,5) toward (3,4) gives (0,-1), and a diagonal
							// step gives both axes.
							moveDirection=new Vector2(0,0);
							if(Mathf.RoundToInt(Path[currentPointOnPath].x)>Mathf.RoundToInt(placeInMatrix.x)){
								moveDirection.x=1;
							} else if(Mathf.RoundToInt(Path[currentPointOnPath].x)<Mathf.RoundToInt(placeInMatrix.x)){
								moveDirection.x=-1;
							}
							if(Mathf.RoundToInt(Path[currentPointOnPath].y)>Mathf.RoundToInt(placeInMatrix.y)){
								moveDirection.y=1;
							} else if(Mathf.RoundToInt(Path[currentPointOnPath].y)<Mathf.RoundToInt(placeInMatrix.y)){
								moveDirection.y=-1;
							}
						}
					}
					myTransform.position=new Vector3(placeInMatrix.x,placeInMatrix.y,0);
					if(typeOfGem.GemType==GemTypeEnum.DropDown){
						if(!moving && Mathf.Abs(
							_root_.bringDownEndPos[(int)myTransform.position.x]
							-(myTransform.localPosition.y))<0.01f){
							_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
							
							GameObject partikli=myTransform.GetChild(0).GetChild(0).gameObject;
							partikli.transform.parent=null;
							partikli.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("finished");
							toMove=false;
							
							
							_root_.BringDownStuff(this,false);
							Destroy(gameObject);
							markedForDestroy=true;
							Destroy(partikli,2);
						}
						
					}
					
				}
			} else if(moving && chainSuccessful){
				// Destruction mode: counterBeforeExplosion counts frames, and
				// numberInChain*speedDisapearNext staggers the pieces of a chain.
				counterBeforeExplosion++;
				if(counterBeforeExplosion>numberInChain*speedDisapearNext){
				
					if(typeOfGem.GemType==GemTypeEnum.SaveThings 
						|| typeOfGem.GemType==GemTypeEnum.MedKit 
						|| typeOfGem.GemType==GemTypeEnum.Key 
						|| typeOfGem.GemType==GemTypeEnum.ResourcesDrop 
						|| typeOfGem.GemType==GemTypeEnum.MagicBreaker 
						|| typeOfGem.GemType==GemTypeEnum.Rocket 
						|| typeOfGem.GemType==GemTypeEnum.KillerBomb 
						|| typeOfGem.GemType==GemTypeEnum.Regular 
						|| typeOfGem.GemType==GemTypeEnum.SpecialSuper 
						|| typeOfGem.GemType==GemTypeEnum.Contagious
						|| typeOfGem.GemType==GemTypeEnum.Chameleon
						|| typeOfGem.GemType==GemTypeEnum.Jumper){
						
						if(!onceDestroySpecial){
							if(!colorBombKill){
								PlayKillGemParticle();
							} else {
								PlayKillGemParticle();
								_root_.particleKillColorBomb.transform.position=myTransform.position;
								_root_.particleKillColorBomb.Play();
							}
							
							onceDestroySpecial=true;
						}
						
						// Collectible kinds splash but keep their size.
						if(typeOfGem.GemType!=GemTypeEnum.MedKit 
							&& typeOfGem.GemType!=GemTypeEnum.ResourcesDrop
							&& typeOfGem.GemType!=GemTypeEnum.SaveThings
							&& typeOfGem.GemType!=GemTypeEnum.Key){
						
							myTransform.position+=new Vector3(0,0,0.1f);
							// Each frame x and y shrink by 0.1 while z grows, so a piece of scale
							// 1 reaches 0 after 10 frames, the same 10 frames that pass before the
							// removal threshold.
							myTransform.localScale-=new Vector3(0.1f,0.1f,-0.1f);
						}
					}
					
					// A bomb on its first blast (bombCounter 1) stays on the board and does not
					// shrink.
					if(typeOfGem.GemType==GemTypeEnum.Bomb && bombCounter!=1){
						myTransform.position+=new Vector3(0,0,0.1f);
						myTransform.localScale-=new Vector3(0.1f,0.1f,-0.1f);
					}
					
					if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
						myTransform.position+=new Vector3(0,0,0.1f);
						myTransform.localScale-=new Vector3(0.1f,0.1f,-0.1f);
						if(!onceDestroySpecial){
							if(!colorBombKill){
								PlayKillGemParticle();
							} else {
								PlayKillGemParticle();
								_root_.particleKillColorBomb.transform.position=myTransform.position;
								_root_.particleKillColorBomb.Play();
							}
							
							onceDestroySpecial=true;
						}
					}
					
					
					if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
						myTransform.position+=new Vector3(0,0,0.1f);
						myTransform.localScale-=new Vector3(0.1f,0.1f,-0.1f);
						if(!onceDestroySpecial){
							if(!colorBombKill){
								PlayKillGemParticle();
							} else {
								PlayKillGemParticle();
								_root_.particleKillColorBomb.transform.position=myTransform.position;
								_root_.particleKillColorBomb.Play();
							}
							
							onceDestroySpecial=true;
						}
					}
				
				}
				// Removal threshold: each kind gives its effects and leaves the board or, for
				// frozen and first-blast bomb kinds, returns to a resting state.
				if(counterBeforeExplosion>speedDisapearNext*numberInChain+10){
					if(typeOfGem.GemType==GemTypeEnum.Regular){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}

						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}

						if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
						|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
						|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
							_root_.CollectStuff(this);
						}
						
						Destroy(gameObject);
						markedForDestroy=true;
					}
					
					if(typeOfGem.GemType==GemTypeEnum.Chameleon){
						
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
	
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}

						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}

						if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
						|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
						|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
							_root_.CollectStuff(this);
						}

						
						
						InGameManager.EndOfMoveRocket-=KrajPotezaChameleon;
						Destroy(gameObject);
						markedForDestroy=true;
					}
					
					if(typeOfGem.GemType==GemTypeEnum.Rocket){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}
						

						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}
						
						
						if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
						|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
						|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
							_root_.CollectStuff(this);
						}
						InGameManager.EndOfMoveRocket-=KrajPotezaRocket;
						Destroy(gameObject);
						markedForDestroy=true;
						

					}
					if(typeOfGem.GemType==GemTypeEnum.KillerBomb){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}

						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}
						
						
						if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
						|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
						|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
							_root_.CollectStuff(this);
						}
						InGameManager.EndOfMove-=KrajPoteza;
						_root_.bombOnScreen--;
						Destroy(gameObject);
						markedForDestroy=true;
					}
					
					if(typeOfGem.GemType==GemTypeEnum.MagicBreaker){
						InGameManager.movingGems.Remove(this);
						Destroy(gameObject);
						markedForDestroy=true;
					}
					
					if(typeOfGem.GemType==GemTypeEnum.Jumper){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						InGameManager.EndOfMoveRocket-=JumpOnNext;
						Destroy(gameObject);
						markedForDestroy=true;
					}
					
					if(typeOfGem.GemType==GemTypeEnum.ResourcesDrop){
						// The stored amount goes to ResourcesManager with an empty key; then the
						// shared resources particle plays here, the cell is cleared and the
						// attached child is detached and destroyed 2 s later.
						ResourcesManager.activeObject.AddResources(string.Empty,resourcesCount);
					InGameManager.movingGems.Remove(this);
					
					ParticleSystem partikli=_root_.particleResources;
					partikli.transform.position=myTransform.position+Vector3.back*9;
	
					partikli.Play();
					_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
					GameObject ut = myTransform.GetChild(0).GetChild(0).gameObject;
					ut.transform.parent=null;
					ut.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("finished");
					toMove=false;
					moving=false;
					Destroy(gameObject);
					markedForDestroy=true;
					Destroy(ut,2);
					}
					if(typeOfGem.GemType==GemTypeEnum.MedKit){
						_root_.HealPlayer();
						
						InGameManager.movingGems.Remove(this);
						ParticleSystem partikli=_root_.particleResources;
						partikli.transform.position=myTransform.position+Vector3.back*9;
						
						partikli.Play();
						_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
						GameObject ut = myTransform.GetChild(0).GetChild(0).gameObject;
						ut.transform.parent=null;
						ut.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("finished");
						toMove=false;
						moving=false;
						Destroy(gameObject);
						markedForDestroy=true;
						Destroy(ut,2);
					} 
					if(typeOfGem.GemType==GemTypeEnum.Key){
						if(SoundManager.SoundOn){
							GameObject.Find("soundKey").GetComponent<AudioSource>().Play();
						}
						_root_.boxToOpen++;
						_root_.boxOnScreen--;
						InGameManager.movingGems.Remove(this);
						ParticleSystem partikli=_root_.particleKey;
						partikli.transform.position=myTransform.position+Vector3.back*9;
						
						partikli.Play();
						_root_.mainMatrix[(int)targetPlaceInMatrix.x,(int)targetPlaceInMatrix.y]=null;
						// Any exception from the child lookup is ignored, so the key is removed
						// even when its attachment is gone.
						try{
							GameObject ut = myTransform.GetChild(0).GetChild(0).gameObject;
							ut.transform.parent=null;
							ut.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("finished");
							Destroy(ut,2);
						} catch{
						}
						toMove=false;
						moving=false;
						Destroy(gameObject);
						markedForDestroy=true;
						
					} 
					if(typeOfGem.GemType==GemTypeEnum.Stone){	
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						Destroy(gameObject);
						markedForDestroy=true;
						
					} 
					if(typeOfGem.GemType==GemTypeEnum.SaveThings){	
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						Destroy(gameObject);
						markedForDestroy=true;
						// The lock count is raised before BreakItemProtection runs on the
						// destroyed piece.
						_root_.UnlockedAnotherLock();
						BreakItemProtection();						
					} 
					
					if(typeOfGem.GemType==GemTypeEnum.SpecialHorizontal){
						if(!superRegularDestroy){
							_root_.DestroyHorizontal(placeInMatrix,1,false);
						}
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						
						if(_root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)){
							_root_.CollectStuff(this);
						}
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}
						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}
						
						markedForDestroy=true;
						Destroy(gameObject);
					} 
					if(typeOfGem.GemType==GemTypeEnum.SpecialVertical){
						if(!superRegularDestroy){
							_root_.DestroyVertical(placeInMatrix,1,false);
						}
						
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this);
						}
						
						markedForDestroy=true;
						Destroy(gameObject);
						if(_root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)){
							_root_.CollectStuff(this);
						}

						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}
						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}
						
					} 
					if(typeOfGem.GemType==GemTypeEnum.Bomb){
						// First blast: the bomb clears its area with the flag for a first blast,
						// counts toward goals and drops to bombCounter 0. Its chain state is reset
						// so it falls again as a normal piece, and WaitToBomb fires the second
						// blast after it lands.
						if(bombCounter==1){
							if(!superRegularDestroy){
								_root_.DestroyBomb(placeInMatrix,false,true,gameObject);
							}
							
							if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
								_root_.BreakJelly(placeInMatrix);
							}
							if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
							|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
							|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
								_root_.CollectStuff2(this);
							}
							bombCounter--;
							if(!markedForDestroy){
								InGameManager.movingGems.Remove(this);
							}
							
							if(enemyKill){
								Destroy(gameObject);
								markedForDestroy=true;
							}
							toMove=false;
							moving=false;
							chainSuccessful=false;
							alreadyChecked=false;
							numberInChain=-1;
						} else {
							if(!superRegularDestroy){
								_root_.DestroyBomb(placeInMatrix,false,false,gameObject);
							}
							
							if(!markedForDestroy){
								InGameManager.movingGems.Remove(this); 
							}
							Destroy(gameObject);
							markedForDestroy=true;
						}
					} 
					if(typeOfGem.GemType==GemTypeEnum.SpecialSuper){
						// Removing a super piece frees its numberOfSpecial slot and re-enables
						// making new ones before DestroySuper applies its effect.
						_root_.numberOfSpecial--;
						_root_.EnableMake();
						
						_root_.particleConvertColorBomb.transform.position=myTransform.position;
						_root_.particleConvertColorBomb.Play();
						
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this); 
						}
						
						Destroy(gameObject);
						markedForDestroy=true;
						if(!superRegularDestroy){
							_root_.DestroySuper();
						}
						if(_root_.LevelTypeContains(GameTypes.JellyTurns) || _root_.LevelTypeContains(GameTypes.JellyTime)){
							_root_.BreakJelly(placeInMatrix);
						}
						
						
						if(_root_.LevelTypeContains(GameTypes.BalanceTime) || _root_.LevelTypeContains(GameTypes.BalanceTurns)
						|| _root_.LevelTypeContains(GameTypes.CollectTime) || _root_.LevelTypeContains(GameTypes.CollectTurns)
						|| _root_.LevelTypeContains(GameTypes.RocketTurns) || _root_.LevelTypeContains(GameTypes.RocketTime)){
							_root_.CollectStuff(this);
						}
						
						
						if(!dontNotifyNeighbours){
							_root_.NotifyNeighbours(placeInMatrix);
						}
						
						
					}  else if(typeOfGem.GemType==GemTypeEnum.FrozenKillerBomb){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this); 
						}
						
						toMove=false;
						moving=false;
						chainSuccessful=false;
						alreadyChecked=false;
						numberInChain=-1;
						
						UnfreezeBomb();
					} else if(typeOfGem.GemType==GemTypeEnum.Frozen){
                        // A frozen piece also survives: its state is reset and Unfreeze leaves a
                        // regular piece.
                        if (!markedForDestroy)
                        {
                            InGameManager.movingGems.Remove(this);
                        }

                        toMove = false;
                        moving = false;
                        chainSuccessful = false;
                        alreadyChecked = false;
                        numberInChain = -1;

                        Unfreeze();
					}else if(typeOfGem.GemType==GemTypeEnum.Contagious){
						if(!markedForDestroy){
							InGameManager.movingGems.Remove(this); 
						}
						
						ParticleSystem partikli=_root_.particleCorruptKill;
						partikli.transform.position=myTransform.position+Vector3.back*9;
						partikli.Play();
						
						toMove=false;
						moving=false;
						chainSuccessful=false;
						alreadyChecked=false;
						numberInChain=-1;	 
						markedForDestroy=true;
						Destroy(gameObject);
					}
				}
			}
		}
		// At the end of the game, outside shuffles and restarts, every 51 idle frames a piece that
		// mainMatrix no longer points to at its cell is destroyed, unless it is jelly.
		if(!moving && 
			!_root_.shuffling && InGameManager.endOfGame && !_root_.restarting){
			if(waiterEndGameDestroy>50){
				waiterEndGameDestroy=0;
				if(typeOfGem.GemType!=GemTypeEnum.Jelly
					&& typeOfGem.GemType!=GemTypeEnum.Jelly2
					&&_root_.mainMatrix[(int)placeInMatrix.x,(int)placeInMatrix.y]!=this){
					Destroy(gameObject);
				}
			}
			waiterEndGameDestroy++;
		}
	
	}
	/// <summary>
	/// Picks the splash particle for the gem color; White, Black and any unlisted color use the
	/// green splash. The particle system is shared, so it is moved to this piece (9 units toward
	/// the camera) before it plays.
	/// </summary>
	private void PlayKillGemParticle(){
		ParticleSystem partikli=_root_.particleSplashGreen;
		switch(typeOfGem.gemColor){
			case GemColorEnum.Red:
				partikli=_root_.particleSplashRed;
				break;
			case GemColorEnum.Blue:
				partikli=_root_.particleSplashBlue;
				break;
			case GemColorEnum.Green:
				partikli=_root_.particleSplashGreen;
				break;
			case GemColorEnum.Yellow:
				partikli=_root_.particleSplashYellow;
				break;
			case GemColorEnum.Brown:
				partikli=_root_.particleSplashBrown;
				break;
			case GemColorEnum.Purple:
				partikli=_root_.particleSplashPurpple;
				break;
			case GemColorEnum.White:
				partikli=_root_.particleSplashGreen;
				break;
			case GemColorEnum.Black:
				partikli=_root_.particleSplashGreen;
				break;
			
			default:
				break;
		}
		partikli.transform.position=myTransform.position+Vector3.back*9;
		partikli.Play();
	}
}
}
