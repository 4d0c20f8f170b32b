/*
 * Decides whether the board still has a legal swap, reshuffles it when it has none, and turns
 * matches into score, battle damage, sounds and progress visuals. CheckForAvaiableMoves tests
 * every vertical and horizontal neighbour pair through CheckChain. CheckChain rejects immovable or
 * blocked pairs, accepts special combinations, and otherwise asks CheckChainRecursive whether two
 * same-coloured gems line up with the swapped gem. When no pair qualifies, ShuffleBoard swaps
 * cells at random and calls CheckForAvaiableMoves again; toRememberShuffle counts these attempts
 * until AnimateEndFail ends the level. All of this reads and writes the shared mainMatrix and
 * movingGems, while comboMultiplier links the three AddPoints overloads to the connect sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MyNamespace {
	public partial class InGameManager : MonoBehaviour {

		/// <summary>
		/// Reveals at most one treasure piece per call, for the highest threshold just crossed; the
		/// checks run from 1 down to 0.2 and each one returns. digValue is the finished fraction of
		/// the dig, for example digLevel 5 and currentDigLevel 2 give (5-2)/5 = 0.6. A piece shows
		/// only when the previous value oldDigValue was below its threshold, and this method reads
		/// oldDigValue without assigning it.
		/// </summary>
		void DigAnimation(){
			float digValue = 1f * (digLevel - currentDigLevel) / digLevel;
			if(digValue >= 1 && oldDigValue<1){
				// At full progress the fifth piece is shown, the queued "GotGoldAllParts" clip
				// plays, and the string-started DigRotate coroutine is stopped by name.
				levelDigHolder.transform.GetChild (0).GetChild (2).GetChild (4).SpriteRenderer ().enabled = true;
				levelDigHolder.transform.GetChild (0).GetChild (2).GetComponent<Animation>().PlayQueued("GotGoldAllParts");
				StopCoroutine ("DigRotate");
				return;
			}
			if(digValue >= 0.8f && oldDigValue<0.8f){
				levelDigHolder.transform.GetChild (0).GetChild (2).GetChild (3).SpriteRenderer ().enabled = true;
				return;
			}
			if(digValue >= 0.6f && oldDigValue<0.6f){
				levelDigHolder.transform.GetChild (0).GetChild (2).GetChild (2).SpriteRenderer ().enabled = true;
				return;
			}
			if(digValue >= 0.4f && oldDigValue<0.4f){
				levelDigHolder.transform.GetChild (0).GetChild (2).GetChild (1).SpriteRenderer ().enabled = true;
				return;
			}
			if(digValue >= 0.2f && oldDigValue<0.2f){
				levelDigHolder.transform.GetChild (0).GetChild (2).GetChild (0).SpriteRenderer ().enabled = true;
				return;
			}
		
		}

		/// <summary>
		/// Waits one frame, then turns the same treasure object around Z at 20 degrees per second,
		/// scaled by deltaTime so speed ignores frame rate; it loops until DigAnimation stops it by
		/// name.
		/// </summary>
		IEnumerator DigRotate(){
			yield return null;
			GameObject toRotate = levelDigHolder.transform.GetChild (0).GetChild (2).gameObject;

			while(true){
				toRotate.transform.Rotate(0,0,20 * Time.deltaTime);
				yield return null;
			}
		}

		/// <summary>
		/// Runs only once no gem is in motion, so cells are not collected while earlier moves are
		/// still settling.
		/// </summary>
		IEnumerator ActivateColorBombAgain(){
			while(movingGems.Count!=0){
				yield return null;
			}
			int counter = 0;
			GemColorEnum novaBoja;
			// Rolls again until the colour differs from destroyedBoja, so the range from 0 to
			// numberOfDifferentColors must allow some other colour or this loop keeps rolling.
			do {
				novaBoja = Gem.RandomEnum<GemColorEnum>(0, numberOfDifferentColors);
			} while (novaBoja == destroyedBoja);

			if(SoundManager.SoundOn)
			soundBombAndSuper.PlayOneShot(soundBombAndSuper.clip);
			int pointsToAdd = 0;
			int gemKilled = 0;
			// Marks every live, unchecked gem of that colour that is not already marked for
			// destroy as part of a successful chain. counter numbers them in column-by-column
			// order, and each one goes into movingGems.
			for(int i=0;i<numberOfColumns;i++){
				for(int j=0;j<numberOfRows;j++){
					if(mainMatrix [i,j] != null && !mainMatrix[i,j].markedForDestroy && mainMatrix[i,j].typeOfGem.GemColor == novaBoja && !mainMatrix[i,j].alreadyChecked){
						GemScript gem = mainMatrix [i, j];
						gem.moving = true;
						gem.chainSuccessful = true;
						gem.alreadyChecked = true;
						gem.numberInChain = counter++;
						movingGems.Add (gem);
						// This is assigned, not added, so after the loop it holds the pointValue
						// of the last gem matched; gemKilled carries the count.
						pointsToAdd = gem.pointValue;
						gemKilled++;
					}
				}
			}
			// One score entry at board position (4,4), tinted by the White case, with no connect
			// sound and no combo increase.
			AddPoints (new Vector2 (4, 4), pointsToAdd, GemColorEnum.White,false,false,gemKilled);
			destroyAgain = false;
			checkHoles = true;
		}

		/// <summary>
		/// Walks from a start cell in one direction, along x when poXOsi is set and along y
		/// otherwise, stepping by pravac (+1 or -1). It counts consecutive cells whose colour
		/// matches bojaZaProveru and returns the count, capped at 2. The walk stops at the board
		/// edge, an empty cell, a gem marked for destroy, a different colour or a Jumper. Black and
		/// White reference colours never count, and a Jumper reference returns the starting count
		/// at once. Example: red at (4,5) and (5,5), walking right from (4,5), returns 2.
		/// </summary>
		private int CheckChainRecursive(int selekcijaX, int selekcijaY, int dubina, int pravac, bool poXOsi, Gem bojaZaProveru, int skupljeniBroj){

			if(bojaZaProveru.gemType == GemTypeEnum.Jumper){
				return skupljeniBroj;
			}
			if(selekcijaX < 0 || selekcijaX >= numberOfColumns || selekcijaY < 0 || selekcijaY >= numberOfRows ){
				return skupljeniBroj;
			}
			if (mainMatrix [selekcijaX, selekcijaY] != null) {
				if (!mainMatrix [selekcijaX, selekcijaY].markedForDestroy) {
					if (mainMatrix [selekcijaX, selekcijaY].typeOfGem.gemColor == bojaZaProveru.gemColor && bojaZaProveru.gemColor != GemColorEnum.Black && bojaZaProveru.gemColor != GemColorEnum.White && mainMatrix [selekcijaX, selekcijaY].typeOfGem.GemType != GemTypeEnum.Jumper) {	
						skupljeniBroj++;
						// Two matches plus the swapped gem already make three, so there is no need
						// to look further.
						if (skupljeniBroj == 2) {
							return skupljeniBroj;
						}
						// Callers pass 0 for both counters, so the count reaches 2 before dubina
						// can pass 2.
						dubina++;
						if(dubina > 2){
							return skupljeniBroj;
						}
						return CheckChainRecursive (poXOsi ? selekcijaX + pravac : selekcijaX, !poXOsi ? selekcijaY + pravac : selekcijaY,  dubina, pravac, poXOsi, bojaZaProveru, skupljeniBroj);
					} else {
						return skupljeniBroj;
					}
				} else {
					return skupljeniBroj;
				}
			} else {
				return skupljeniBroj;
			}
		}

		/// <summary>
		/// Checks vertical pairs (i,j)-(i,j+1) first, then horizontal pairs (i,j)-(i+1,j). The -1
		/// bounds keep the second cell on the board. The first pair that can match resets the
		/// shuffle counter and returns true.
		/// </summary>
		bool CheckForAvaiableMoves(){
			checkForMoves = false;
			for(int i=0;i<numberOfColumns;i++){
				for(int j=0;j<numberOfRows - 1;j++){
					if(CheckChain(new Vector2(i,j),new Vector2(i,j+1))){
						toRememberShuffle = 0;
						return true;
					}
				}
			}
			for(int i=0;i<numberOfColumns - 1;i++){
				for(int j=0;j<numberOfRows;j++){
					if(CheckChain(new Vector2(i,j),new Vector2(i + 1,j))){
						toRememberShuffle = 0;
						return true;
					}
				}
			}
			// The counter rises once for each shuffle started. After nine shuffles in a row
			// without a move it reaches 9, and the next failed check ends the level instead of
			// shuffling again.
			if (toRememberShuffle > 8) {
				AnimateEndFail ();
				toRememberShuffle = 0;
				shuffling = false;
				StopCoroutine ("ShuffleBoard");
				shuffling = false;
			} else {
				// No shuffle, and no count, while one is already running, a restart is under way,
				// or jumping or pending damage is still unresolved; the method just returns false.
				if (!shuffling && !restarting) {
					if (jumping == 0 && damageInTurn == 0) {
						StartCoroutine ("ShuffleBoard");
						toRememberShuffle++;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Sets shuffling first so that CheckForAvaiableMoves cannot start a second shuffle during
		/// the 0.1 second wait.
		/// </summary>
		IEnumerator ShuffleBoard(){
			shuffling = true;
			yield return new WaitForSeconds (0.1f);

			// Each occupied cell swaps with a random cell, which can be the cell itself; an empty
			// target is skipped. mainMatrix is updated at once, while both gems are flagged as
			// moving and told to travel to their new indices.
			for(int i=0;i<numberOfColumns;i++){
				for(int j=0;j<numberOfRows;j++){
					GemScript gem1 = mainMatrix [i, j];
					if(gem1 == null)
						continue;
					int r = UnityEngine.Random.Range (0, numberOfColumns);
					int r2 = UnityEngine.Random.Range (0, numberOfRows);
					GemScript gem2 = mainMatrix [r,r2];

					if(gem2 == null)
						continue;

					gem1.moving = true;
					gem2.moving = true;

					movingGems.Add(gem1);
					movingGems.Add(gem2);

					mainMatrix [i, j] = gem2;
					mainMatrix [r, r2] = gem1;
					gem1.MoveToAnotherPosition (r, r2);
					gem2.MoveToAnotherPosition (i, j);
				}
			}

			// Clears the flag before checking again. The check reads only mainMatrix, so gems
			// still on their way do not matter; it either finds a move, starts another shuffle or
			// ends the level.
			shuffling = false;
			CheckForAvaiableMoves ();
		}

		/// <summary>
		/// Returns whether swapping the two cells would produce a match. Both cells must lie inside
		/// mainMatrix, because no bounds check is made here.
		/// </summary>
		bool CheckChain(Vector2 selekcija,Vector2 selekcija2){
			if (mainMatrix [(int)selekcija.x, (int)selekcija.y] == null) {
				return false;
			} else if (mainMatrix [(int)selekcija2.x, (int)selekcija2.y] == null) {
				return false;
			}
			// A distance of exactly 1 limits this to orthogonal neighbours; diagonal cells are √2
			// apart and fall through to false.
			if (Vector2.Distance (selekcija, selekcija2) == 1) {
				if (mainMatrix [(int)selekcija.x, (int)selekcija.y] == null)
					return false;
				else if (mainMatrix [(int)selekcija2.x, (int)selekcija2.y] == null)
					return false;

				if (mainMatrix [(int)selekcija.x, (int)selekcija.y].markedForDestroy)
					return false;
				if (mainMatrix [(int)selekcija2.x, (int)selekcija2.y].markedForDestroy)
					return false;

				if (mainMatrix [(int)selekcija.x, (int)selekcija.y].typeOfGem.IsLikeStone ())
					return false;
				if (mainMatrix [(int)selekcija2.x, (int)selekcija2.y].typeOfGem.IsLikeStone ())
					return false;

				// Vertical pair: ordered so that selekcija is the upper cell, the one with the
				// larger y. After the swap, secondGem sits at selekcija and firstGem at
				// selekcija2.
				if (selekcija.x == selekcija2.x) {
					if (selekcija2.y > selekcija.y) {
						Vector2 tempSelection = selekcija2;
						selekcija2 = selekcija;
						selekcija = tempSelection;
					}

					Gem firstGem =mainMatrix [(int)selekcija.x, (int)selekcija.y].typeOfGem;
					Gem secondGem = mainMatrix [(int)selekcija2.x, (int)selekcija2.y].typeOfGem;
					if (!firstGem.CanBeMoved ())
						return false;
					if(!secondGem.CanBeMoved ())
						return false;

					// A MagicBreaker, Jumper, ResourcesDrop, Key or MedKit next to a special gem,
					// in either order, never counts as a move.
					if(firstGem.GemType == GemTypeEnum.MagicBreaker && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.MagicBreaker && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.Jumper && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.Jumper && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.ResourcesDrop && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.ResourcesDrop && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.Key && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.Key && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.MedKit && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.MedKit && firstGem.IsSpecial ()){
						return false;
					}
					// A special gem beside any gem that is not a MagicBreaker, Key, ResourcesDrop,
					// DropDown or Jumper is always a move, with no colour check.
					if(firstGem.IsSpecial() && secondGem.GemType != GemTypeEnum.MagicBreaker && secondGem.GemType != GemTypeEnum.Key && secondGem.GemType != GemTypeEnum.ResourcesDrop && secondGem.GemType != GemTypeEnum.DropDown && secondGem.GemType != GemTypeEnum.Jumper){
			
						return true;
					}
					if(secondGem.IsSpecial() && firstGem.GemType != GemTypeEnum.MagicBreaker && firstGem.GemType != GemTypeEnum.Key && firstGem.GemType != GemTypeEnum.ResourcesDrop && firstGem.GemType != GemTypeEnum.DropDown && firstGem.GemType != GemTypeEnum.Jumper){
						return true;
					}
					if(firstGem.IsSpecialMinor() && secondGem.IsSpecialMinor()){
						return true;
					}


					// Counts secondGem's colour to the left and right of its new cell. One on each
					// side, or two on one side, adds up to 2, which completes a row of three.
					int chainForGem2DesnoHorizontalummm = CheckChainRecursive((int)selekcija.x + 1, (int)selekcija.y, 0 , 1,true, secondGem, 0);
					int chainForGem2LevoHorizontalummm = CheckChainRecursive((int)selekcija.x - 1, (int)selekcija.y, 0 , -1,true, secondGem, 0);
					if ((chainForGem2DesnoHorizontalummm + chainForGem2LevoHorizontalummm) >= 2) {
						return true;
					}

					// Only upward is checked, because the cell below now holds firstGem; the zero
					// partner keeps the same sum test.
					int chainForGem2GoreVerticalummm = CheckChainRecursive ((int)selekcija.x, (int)selekcija.y + 1,0 , 1, false, secondGem, 0);
					int chainForGem2DoleVerticalummm = 0;
					if((chainForGem2GoreVerticalummm + chainForGem2DoleVerticalummm) >= 2){
						return true;
					}

					// firstGem now sits at the lower cell, selekcija2, so its row is checked to
					// both sides.
					int chainForGem1DesnoHorizontalummm = CheckChainRecursive ((int)selekcija2.x + 1, (int)selekcija2.y, 0 ,1, true, firstGem, 0);
					int chainForGem1LevoHorizontalummm =  CheckChainRecursive ((int)selekcija2.x - 1, (int)selekcija2.y, 0 , -1, true, firstGem, 0);

					if ((chainForGem1DesnoHorizontalummm + chainForGem1LevoHorizontalummm) >= 2){
						return true;
					}

					// Only downward from the lower cell, since the cell above now holds secondGem.
					int chainForGem1DoleVerticalummm = CheckChainRecursive ((int)selekcija2.x, (int)selekcija2.y - 1, 0 , -1, false, firstGem, 0);
					int chainForGem1GoreVerticalummm = 0;
					if((chainForGem1GoreVerticalummm + chainForGem1DoleVerticalummm) >= 2){
						return true;
					}
					
				} else if (selekcija.y == selekcija2.y) {
					// Horizontal pair: ordered so that selekcija is the right cell. secondGem
					// moves there and checks rightward plus up and down; firstGem moves to the
					// left cell and checks leftward plus up and down.
					if (selekcija2.x > selekcija.x) {
						Vector2 tempSelection = selekcija2;
						selekcija2 = selekcija;
						selekcija = tempSelection;
					}

					Gem firstGem =mainMatrix [(int)selekcija.x, (int)selekcija.y].typeOfGem;
					Gem secondGem = mainMatrix [(int)selekcija2.x, (int)selekcija2.y].typeOfGem;
					if (!firstGem.CanBeMoved ())
						return false;
					if(!secondGem.CanBeMoved ())
						return false;

					if(firstGem.GemType == GemTypeEnum.MagicBreaker && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.MagicBreaker && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.Jumper && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.Jumper && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.ResourcesDrop && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.ResourcesDrop && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.Key && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.Key && firstGem.IsSpecial ()){
						return false;
					}if(firstGem.GemType == GemTypeEnum.MedKit && secondGem.IsSpecial ()){
						return false;
					}if(secondGem.GemType == GemTypeEnum.MedKit && firstGem.IsSpecial ()){
						return false;
					}
					if(firstGem.IsSpecial() && secondGem.GemType != GemTypeEnum.MagicBreaker && secondGem.GemType != GemTypeEnum.Key && secondGem.GemType != GemTypeEnum.ResourcesDrop && secondGem.GemType != GemTypeEnum.DropDown && secondGem.GemType != GemTypeEnum.Jumper){
						return true;
					}
					if(secondGem.IsSpecial() && firstGem.GemType != GemTypeEnum.MagicBreaker && firstGem.GemType != GemTypeEnum.Key && firstGem.GemType != GemTypeEnum.ResourcesDrop && firstGem.GemType != GemTypeEnum.DropDown && firstGem.GemType != GemTypeEnum.Jumper){
						return true;
					}
					if(firstGem.IsSpecialMinor() && secondGem.IsSpecialMinor()){
						return true;
					}


					// Only rightward, because the cell to the left is where firstGem ends up.
					int chainForGem2DesnoVertikalummm1 = CheckChainRecursive ((int)selekcija.x + 1, (int)selekcija.y, 0 ,1, true, secondGem, 0);
					int chainForGem2DesnoVertikalummm2 = 0;
					if ((chainForGem2DesnoVertikalummm1 + chainForGem2DesnoVertikalummm2) >= 2) {
						return true;
					}

					int chainForGem2GoreHorizontalummm1 = CheckChainRecursive ((int)selekcija.x, (int)selekcija.y + 1, 0 , 1, false, secondGem, 0);
					int chainForGem2DoleHorizontalummm1 = CheckChainRecursive ((int)selekcija.x, (int)selekcija.y - 1, 0 ,-1, false, secondGem, 0);
					if((chainForGem2GoreHorizontalummm1 + chainForGem2DoleHorizontalummm1) >= 2){
						return true;
					}

					int chainForGem1LevoVertikalummm1 = 0;
					// Only leftward, because the cell to the right now holds secondGem.
					int chainForGem1LevoVertikalummm2 = CheckChainRecursive ((int)selekcija2.x - 1, (int)selekcija2.y, 0 , -1,true, firstGem, 0);

					if ((chainForGem1LevoVertikalummm1 + chainForGem1LevoVertikalummm2) >= 2){
						return true;
					}

					int chainForGem1GoreHorizontalummm1 = CheckChainRecursive ((int)selekcija2.x, (int)selekcija2.y + 1, 0 , 1,false, firstGem, 0);
					int chainForGem1DoleHorizontalummm1 = CheckChainRecursive ((int)selekcija2.x, (int)selekcija2.y - 1, 0 , -1,false, firstGem, 0);
					if((chainForGem1GoreHorizontalummm1 + chainForGem1DoleHorizontalummm1) >= 2){
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Adds to lista the coordinates of consecutive cells whose typeOfGem equals
		/// typeOfGemZaProveru under ==, stepping in one direction. It stops at the edge, an empty
		/// cell, a gem marked for destroy, an already checked gem or a different type. Unlike
		/// CheckChainRecursive there is no length cap, and the counters do not limit the walk.
		/// </summary>
		void FindChainRecursive(int selekcijaX, int selekcijaY, int dubina, int pravac, bool poXOsi, Gem typeOfGemZaProveru, int skupljeniBroj, List<Vector2> lista){
			if(selekcijaX < 0 || selekcijaX >= numberOfColumns || selekcijaY < 0 || selekcijaY >= numberOfRows ){

			}else{
				if (mainMatrix [selekcijaX, selekcijaY] != null) {
					if (!mainMatrix [selekcijaX, selekcijaY].markedForDestroy) {
						if (mainMatrix [selekcijaX, selekcijaY].alreadyChecked) {
							return;
						}
						if (mainMatrix [selekcijaX, selekcijaY].typeOfGem == typeOfGemZaProveru) {
							lista.Add(new Vector2(selekcijaX,selekcijaY));
							skupljeniBroj++;
							dubina++;
							FindChainRecursive (poXOsi ? selekcijaX + pravac : selekcijaX, !poXOsi ? selekcijaY + pravac : selekcijaY,  dubina, pravac, poXOsi, typeOfGemZaProveru, skupljeniBroj,lista);
						} else {
							return ;
						}
					} else {
						return ;
					}
				} else {
					return ;
				}
			}
		}

		/// <summary>
		/// Does nothing when sound is off. A new destroy sound is dropped while any of the four
		/// destroy sources is in the first 85% of its clip, so that overlapping explosions do not
		/// stack; for a 2 s clip that means until 1.7 s. Names not listed play nothing.
		/// </summary>
		public void PlayDestroyStrippedBombOrWhat(string what){

			if(!SoundManager.SoundOn)
				return;

			if (soundDestroyStriped.isPlaying && soundDestroyStriped.time < soundDestroyStriped.clip.length * 0.85f) {
				return;
			}
			if (soundDestroyBomb.isPlaying && soundDestroyBomb.time < soundDestroyBomb.clip.length * 0.85f) {
				return;
			}
			if (soundStripedAndBomb.isPlaying && soundStripedAndBomb.time < soundStripedAndBomb.clip.length * 0.85f) {
				return;
			}
			if (soundStripedAndStriped.isPlaying && soundStripedAndStriped.time < soundStripedAndStriped.clip.length * 0.85f) {
				return;
			}

			switch (what) {
			case "soundDestroyStriped":
				soundDestroyStriped.PlayOneShot (soundDestroyStriped.clip);
				break;
			case "soundDestroyBomb":
				soundDestroyBomb.PlayOneShot (soundDestroyBomb.clip);
				break;
			case "soundStripedAndBomb":
				soundStripedAndBomb.PlayOneShot (soundStripedAndBomb.clip);
				break;
			case "soundStripedAndStriped":
				soundStripedAndStriped.PlayOneShot (soundStripedAndStriped.clip);
				break;
			}
		}

		/// <summary>
		/// numb is not used. A connect sound is skipped while any connect source is in the first
		/// 15% of its clip. Play restarts the chosen source rather than layering onto it.
		/// </summary>
		void PlayRightAudioConnect(int numb, int combo){

			if(soundConnect3Combo1.isPlaying && soundConnect3Combo1.time < soundConnect3Combo1.clip.length * 0.15f){
				return;
			}
			if(soundConnect3Combo1v2.isPlaying && soundConnect3Combo1v2.time < soundConnect3Combo1v2.clip.length * 0.15f){
				return;
			}
			if(soundConnect3Combo2.isPlaying && soundConnect3Combo2.time < soundConnect3Combo2.clip.length * 0.15f){
				return;
			}
			if(soundConnect3Combo3.isPlaying && soundConnect3Combo3.time < soundConnect3Combo3.clip.length * 0.15f){
				return;
			}
			if(soundConnect3Combo4.isPlaying && soundConnect3Combo4.time < soundConnect3Combo4.clip.length * 0.15f){
				return;
			}
			if(soundConnect3Combo5.isPlaying && soundConnect3Combo5.time < soundConnect3Combo5.clip.length * 0.15f){
				return;
			}

			// Combo 1 alternates between two variants through switchV; 2 to 4 map directly; every
			// other value, including 0 or above 4, plays the Combo5 sound.
			switch (combo) {
			case 1:
				if (switchV) {
					switchV = !switchV;
					soundConnect3Combo1.Play ();
				} else {
					switchV = !switchV;
					soundConnect3Combo1v2.Play ();
				}
				break;
			case 2:
				soundConnect3Combo2.Play ();
				break;
			case 3:
				soundConnect3Combo3.Play ();
				break;
			case 4:
				soundConnect3Combo4.Play ();
				break;
			default:
				soundConnect3Combo5.Play ();
				break;
			}
		}

		/// <summary>
		/// Tint for the floating score text. White and Black both map to Color.red, and unlisted
		/// colours fall back to white.
		/// </summary>
		public Color VratiBoju(GemColorEnum gemColor){
			switch (gemColor) {
				case GemColorEnum.Red:
				return new Color(0.85f, 0.23f, 0.23f);
			case GemColorEnum.Blue:
				return new Color(0.32f, 0.68f, 0.94f);
			case GemColorEnum.Green:
				return new Color(0.57f, 0.89f, 0.32f);
			case GemColorEnum.Yellow:
				return new Color(0.99f, 0.88f, 0.26f);
			case GemColorEnum.Brown:
				return new Color(0.8f, 0.7f, 0.37f);
			case GemColorEnum.Purple:
				return new Color(0.76f, 0.38f, 0.93f);
			case GemColorEnum.White:
				return Color.red;
			case GemColorEnum.Black:
				return Color.red;			
			default:
				return Color.white;
			}
		}
		/// <summary>
		/// Score is points × comboMultiplier, using the multiplier from before any increase. This
		/// overload raises the multiplier only when addToMultiple is set, while the other two
		/// always raise it.
		/// </summary>
		void AddPoints(Vector2 pozition, int points, GemColorEnum c, bool playAudio, bool addToMultiple, int gemsDead){
			if(SoundManager.SoundOn && playAudio)
				PlayRightAudioConnect(3, comboMultiplier);

			int theScore = points * comboMultiplier;

			if(IsBattleLevel(false) && !endOfGame){
				// Base damage falls as the combo rises: ceil(gemsDead×10/comboMultiplier) plus the
				// player's flat elemental bonus, then scaled by enemy resistance and player
				// percentage and rounded up. Example: 3 gems at combo 2 give 15; a bonus of 5
				// makes 20; ×1.5×1.0 gives 30.
				int dmgWithoutTimes = Mathf.CeilToInt(gemsDead * 10f / comboMultiplier);
				dmgWithoutTimes += PlayerScript.elementalDamage[(int)c];

				damageInTurn += Mathf.CeilToInt((dmgWithoutTimes) * ( enemyResistanceAndWeakneses[(int) c]) * ( PlayerScript.elementalPercentDamage[(int) c]));
			}

			if (addToMultiple)
				comboMultiplier++;

			pointsInTurn += theScore;
			ScoreTextPoolManager.poolManager.SetScoreText(pozition, VratiBoju(c), theScore);	
			score += theScore;
			if (LevelTypeContains(GameTypes.PointsTurns) || LevelTypeContains(GameTypes.PointsTime)) {
				// vrednostPre holds progress after this gain and vrednostSada progress before it,
				// both clamped to 1.
				float vrednostPre = 1f * (score) / levelScoreCap;
				float vrednostSada = 1f * (score - theScore) / levelScoreCap;

				if(vrednostPre > 1f)
					vrednostPre = 1f;
				if(vrednostSada > 1f)
					vrednostSada = 1f;


				// The nesting plays the marker clip for each threshold that this gain crossed, so
				// one large gain can queue several. Example: cap 1000, score 250 rising to 350
				// gives 0.25 to 0.35 and queues only "Score30%".
				if(vrednostPre >= 0.1f){
					if(vrednostSada < 0.1f){
						levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score10%");
					}
					if(vrednostPre >= 0.3f){
						if(vrednostSada < 0.3f){
							levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score30%");
						}
						if(vrednostPre >= 0.5f){
							if(vrednostSada < 0.5f){
								levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score50%");
							}
							if(vrednostPre >= 0.8f){
								if(vrednostSada < 0.8f){
									levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score80%");
								}
								if(vrednostPre >= 1f){
									if(vrednostSada < 1f){
										levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score100%");
									}
								}
							}
						}
					}
				}
				scoreInfo.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = vrednostPre;
			}
			particlePoints.Play();
			// Looks up the score text object by name on every call.
			GameObject.Find ("scoreText").GetComponent<TextMesh> ().text = score.ToString();
		}



		/// <summary>
		/// Same scoring, damage and progress steps as the Vector2 overload, but it always raises
		/// comboMultiplier after taking the damage.
		/// </summary>
		void AddPoints(float x, float y, int points, GemColorEnum c, bool playAudio, int gemsDead){
			if(SoundManager.SoundOn && playAudio)
				PlayRightAudioConnect(3, comboMultiplier);

			int theScore = points * comboMultiplier;
			if(IsBattleLevel(false) && !endOfGame){
				int dmgWithoutTimes = Mathf.CeilToInt(gemsDead * 10f / comboMultiplier);
				dmgWithoutTimes += PlayerScript.elementalDamage[(int)c];
				
				damageInTurn += Mathf.CeilToInt((dmgWithoutTimes) * ( enemyResistanceAndWeakneses[(int) c]) * ( PlayerScript.elementalPercentDamage[(int) c]));
			}
			comboMultiplier++;
			pointsInTurn += theScore;
			ScoreTextPoolManager.poolManager.SetScoreText(new Vector2(x,y), VratiBoju(c), theScore);	
			score += theScore;
			if (LevelTypeContains(GameTypes.PointsTurns) || LevelTypeContains(GameTypes.PointsTime)) {
				float vrednostPre = 1f * (score) / levelScoreCap;
				float vrednostSada = 1f * (score - theScore) / levelScoreCap;
				
				if(vrednostPre > 1f)
					vrednostPre = 1f;
				if(vrednostSada > 1f)
					vrednostSada = 1f;
				
				
				if(vrednostPre >= 0.1f){
					if(vrednostSada < 0.1f){
						levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score10%");
					}
					if(vrednostPre >= 0.3f){
						if(vrednostSada < 0.3f){
							levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score30%");
						}
						if(vrednostPre >= 0.5f){
							if(vrednostSada < 0.5f){
								levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score50%");
							}
							if(vrednostPre >= 0.8f){
								if(vrednostSada < 0.8f){
									levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score80%");
								}
								if(vrednostPre >= 1f){
									if(vrednostSada < 1f){
										levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score100%");
									}
								}
							}
						}
					}
				}
				scoreInfo.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = vrednostPre;
			}
			particlePoints.Play();
			GameObject.Find ("scoreText").GetComponent<TextMesh> ().text = score.ToString();
		}

		/// <summary>
		/// Same as the float overload, with integer board coordinates turned into the text
		/// position.
		/// </summary>
		void AddPoints(int x, int y, int points, GemColorEnum c, bool playAudio, int gemsDead){
			if(SoundManager.SoundOn && playAudio)
				PlayRightAudioConnect(3, comboMultiplier);

			int theScore = points * comboMultiplier;
			if(IsBattleLevel(false) && !endOfGame){
				int dmgWithoutTimes = Mathf.CeilToInt(gemsDead * 10f / comboMultiplier);
				dmgWithoutTimes += PlayerScript.elementalDamage[(int)c];
				
				damageInTurn += Mathf.CeilToInt((dmgWithoutTimes) * ( enemyResistanceAndWeakneses[(int) c]) * ( PlayerScript.elementalPercentDamage[(int) c]));
			}
			comboMultiplier++;
			pointsInTurn += theScore;
			ScoreTextPoolManager.poolManager.SetScoreText(new Vector2(x,y), VratiBoju(c), theScore);	
			score += theScore;
			if (LevelTypeContains(GameTypes.PointsTurns) || LevelTypeContains(GameTypes.PointsTime)) {
				float vrednostPre = 1f * (score) / levelScoreCap;
				float vrednostSada = 1f * (score - theScore) / levelScoreCap;
				
				if(vrednostPre > 1f)
					vrednostPre = 1f;
				if(vrednostSada > 1f)
					vrednostSada = 1f;
				
				
				if(vrednostPre >= 0.1f){
					if(vrednostSada < 0.1f){
						levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score10%");
					}
					if(vrednostPre >= 0.3f){
						if(vrednostSada < 0.3f){
							levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score30%");
						}
						if(vrednostPre >= 0.5f){
							if(vrednostSada < 0.5f){
								levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score50%");
							}
							if(vrednostPre >= 0.8f){
								if(vrednostSada < 0.8f){
									levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score80%");
								}
								if(vrednostPre >= 1f){
									if(vrednostSada < 1f){
										levelScoreHolder.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("Score100%");
									}
								}
							}
						}
					}
				}
				scoreInfo.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = vrednostPre;
			}
			particlePoints.Play();
			GameObject.Find ("scoreText").GetComponent<TextMesh> ().text = score.ToString();
		}

		/// <summary>
		/// Skipped when hardBlockVignetting is set. Otherwise it restarts the main camera's
		/// Animation and then waits as long as the "Kamera Bomba" clip, plus one more frame.
		/// </summary>
		IEnumerator PlayBombCameraAnimation(){
			if (GlobalVariables.hardBlockVignetting)
				yield break;
			Camera.main.GetComponent<Animation>().Stop();
			Camera.main.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(Camera.main.GetComponent<Animation>()["Kamera Bomba"].length);
			yield return null;
		}
	}
}
