/*
 * Runs a character selection screen that shows four preset characters and a custom option as
 * animated 3D models over an animated backdrop that depends on the episode. OnInit builds the five
 * models in slots 5–9 of the shared MenuDefine.TitleMenuEntity array and their hat accessories in
 * slots 10–13. OnUpdate runs every frame: it animates the backdrop, moves each hat onto its
 * model's "hat_bone", hit-tests the mouse against five screen circles and, on a click, fills
 * AdventuresCore's player fields and switches MenuManager to the next screen.
 * MenuDefine.TitleMenuPointAt carries the hovered choice from one frame to the next, so animation
 * changes fire only when the hover changes.
 */
using System;
using System.Collections.Generic;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Adventures;

namespace WAPlayer.Menu.Gui {
	public class GuiSelectCharacter : GuiScreen {

		/// <summary>
		/// Ten menu lines: a heading, blanks, then "."; the character names are drawn separately at
		/// the end of OnUpdate.
		/// </summary>
		public override List<string> GetMenuText() {
			return new List<string>{"Select A Character:","","","","","","","","","."};
		}

		public override void OnInit() {
			// Only the Stars episode gets a textured plane in slot 0. The null check builds it on
			// the first visit and reuses it after that, but it is shown on every init.
			if(MenuDefine.menuType==Episodes.Stars) {
				if(MenuDefine.TitleMenuEntity[0]==null) {
					MenuDefine.TitleMenuEntity[0]=Blitz3D.CreatePlane();
					Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[0],0.0f,-75.0f,200.0f);
					Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[0],-90.0f,0.0f,0.0f);
					Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[0],0.0f,180.0f,0.0f);
					MenuDefine.TitleMenuTexture[0]=Content.MyLoadTexture("data/graphics/logos/starpapera.jpg",1);
					Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[0],70.0f,70.0f);
					Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[0],MenuDefine.TitleMenuTexture[0]);
					Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[0],1);
				}
				Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[0]);
			}
			// Slot 60 is used as it is, so it must already hold an entity when this screen starts.
			// It is made opaque and placed at y 0.3 for Castle and 0.35 for every other episode.
			Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60],1);
			if(MenuDefine.menuType==Episodes.Castle) Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60],0.0f,0.3f,2.0f); else Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60],0.0f,0.35f,2.0f);
			MenuActive[0]=3;
			MenuActive[9]=0;
			// Slots 5 to 9 each get a copy of the shared character mesh, with the texture set on
			// child 3 of the copy. Slots 5–8 use texture rows 0–3 (i-5), while slot 9, the custom
			// choice, reuses row 0.
			for(int i=5;i<=9;i++) {
				MenuDefine.TitleMenuEntity[i]=Blitz3D.CopyEntity(GlobalGraphicsDefine.StinkerMesh,null);
				if(i==9) Blitz3D.EntityTexture(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[i],3),GlobalGraphicsDefine.StinkerTexture[0,0]); else Blitz3D.EntityTexture(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[i],3),GlobalGraphicsDefine.StinkerTexture[i-5,0]);
			}
			// Models sit in two rows at z 7: two on top (x −1 and 1, y 0.2) and three below (x −2,
			// 0 and 2, y −1.4). Each is pointed at the level camera, then yawed 180° and pitched
			// −20 (−25 for slot 7).
			Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[5],-1.0f,0.2f,7.0f);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[5],0.035f,0.035f,0.035f);
			Blitz3D.PointEntity(MenuDefine.TitleMenuEntity[5],GlobalDefines.LevelCamera);
			Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[5],-20.0f,180.0f,0.0f);

			// Slots 10–13 hold the hats for models 5–8, each at slot v+5 and scaled like its
			// model. OnUpdate sets their position every frame, and slot 9 has no hat, so that loop
			// stops at model 8.
			MenuDefine.TitleMenuEntity[10]=Content.MyLoadMesh("Data/Models/stinker/accessory001.3ds");
			MenuDefine.TitleMenuTexture[10]=Content.MyLoadTexture("Data/Models/stinker/accessory001a.jpg",4);
			Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[10],MenuDefine.TitleMenuTexture[10]);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[10],0.035f,0.035f,0.035f);
			// Starts the idle animation: looping mode 1, sequence 10, with a speed that differs
			// per model. OnUpdate reapplies these same arguments when the mouse leaves the model,
			// so both places must change together.
			Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[5],3),1,0.05f,10,0);

			Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[6],1.0f,0.2f,7.0f);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[6],0.027f,0.027f,0.027f);
			Blitz3D.PointEntity(MenuDefine.TitleMenuEntity[6],GlobalDefines.LevelCamera);
			Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[6],-20.0f,180.0f,0.0f);

			MenuDefine.TitleMenuEntity[11]=Content.MyLoadMesh("Data/Models/stinker/accessory001.3ds");
			MenuDefine.TitleMenuTexture[11]=Content.MyLoadTexture("Data/Models/stinker/accessory001b.jpg",4);
			Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[11],MenuDefine.TitleMenuTexture[11]);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[11],0.027f,0.027f,0.027f);
			Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[6],3),1,0.12f,10,0);

			Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[7],-2.0f,-1.4f,7.0f);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[7],0.038f,0.038f,0.034f);
			Blitz3D.PointEntity(MenuDefine.TitleMenuEntity[7],GlobalDefines.LevelCamera);
			Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[7],-25.0f,180.0f,0.0f);

			MenuDefine.TitleMenuEntity[12]=Content.MyLoadMesh("Data/Models/stinker/accessory001.3ds");
			MenuDefine.TitleMenuTexture[12]=Content.MyLoadTexture("Data/Models/stinker/accessory001c.jpg",4);
			Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[12],MenuDefine.TitleMenuTexture[12]);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[12],0.038f,0.034f,0.038f);
			Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[7],3),1,0.08f,10,0);
			// Only this model gets pick mode 3 (polygon picking); hover detection below uses
			// screen circles, not picking.
			Blitz3D.EntityPickMode(MenuDefine.TitleMenuEntity[7],3);

			Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[8],0.0f,-1.4f,7.0f);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[8],0.035f,0.035f,0.035f);
			Blitz3D.PointEntity(MenuDefine.TitleMenuEntity[8],GlobalDefines.LevelCamera);
			Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[8],-20.0f,180.0f,0.0f);

			MenuDefine.TitleMenuEntity[13]=Content.MyLoadMesh("Data/Models/stinker/accessory002.3ds");
			MenuDefine.TitleMenuTexture[13]=Content.MyLoadTexture("Data/Models/stinker/accessory002a.jpg",4);
			Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[13],MenuDefine.TitleMenuTexture[13]);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[13],0.035f,0.035f,0.035f);
			Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[8],3),1,0.1f,10,0);

			Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[9],2.0f,-1.4f,7.0f);
			Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[9],0.035f,0.035f,0.035f);
			Blitz3D.PointEntity(MenuDefine.TitleMenuEntity[9],GlobalDefines.LevelCamera);
			Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[9],-20.0f,180.0f,0.0f);
			Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[9],3),1,0.02f,10,0);

			// Zero means no choice is hovered, so the first OnUpdate treats any hovered model as
			// newly entered.
			MenuDefine.TitleMenuPointAt=0;
		}

		public override bool OnUpdate() {
			int i,j;
			// The mouse cursor is forced visible on every frame.
			Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
			AdventuresCore.MouseCursorVisible=true;
			if(MenuDefine.menuType==Episodes.Castle) {
				Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1],1.0f);
				Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2],1.0f);
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1],0.0f,0.04f,0.0f);
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79],0.0f,0.0f,0.006f);
				Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
				Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
				// Slots 81–99 drift down and left each frame, and higher slots drift farther: slot
				// 81 moves 0.0081 on x and 0.0162 on y, while slot 99 moves 0.0099 and 0.0198.
				// Below y −12 the entity is freed and replaced by a fresh star at a random x in
				// [−60, 90], y 65, z 145, with a random scale of 0.8–1.0, so the field keeps
				// looping.
				for(int q=81;q<=99;q++) {
					Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[q],-(q/10000.0f),-(q*2.0f/10000.0f),0.0f);
					if(Blitz3D.EntityY(MenuDefine.TitleMenuEntity[q])<-12.0f) {
						Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[q]);
						MenuDefine.TitleMenuEntity[q]=Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh,null);
						Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[q],-90.0f,0.0f,0.0f);
						float r=GameMath.Rnd(0.8f,1.0f);
						Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[q],r,r,r);
						Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[q],1);
						Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[q],GameMath.Rnd(-60.0f,90.0f),65.0f,145.0f);
					}
					Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[q],0.0f,0.5f,0.0f);
				}
				// Slot 60 is reset to its base rotation before being yawed by 5·Sin(MenuTimer mod
				// 360). It therefore rocks within ±5 of its base yaw instead of piling up turns.
				Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60],-90.0f,0.0f,0.0f);
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60],0.0f,5.0f*GameMath.Sin(MenuDefine.MenuTimer%360),0.0f);
			}
			if(MenuDefine.menuType==Episodes.Desert) {
				// Slot 79 moves around (30, −10, 10): x swings by ±2 and z by ±6 as the sine and
				// cosine terms change.
				Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79],30.0f+2.0f*GameMath.Sin(MenuDefine.MenuTimer/3%360),-10.0f,10.0f+6.0f*GameMath.Cos(MenuDefine.MenuTime/10%360));
				// Repeats the Castle falling-star loop and the rocking of slot 60.
				for(int s=81;s<=99;s++) {
					Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[s],-(s/10000.0f),-(s*2.0f/10000.0f),0.0f);
					if(Blitz3D.EntityY(MenuDefine.TitleMenuEntity[s])<-12.0f) {
						Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[s]);
						MenuDefine.TitleMenuEntity[s]=Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh,null);
						Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[s],-90.0f,0.0f,0.0f);
						float t=GameMath.Rnd(0.8f,1.0f);
						Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[s],t,t,t);
						Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[s],1);
						Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[s],GameMath.Rnd(-60.0f,90.0f),65.0f,145.0f);
					}
					Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[s],0.0f,0.5f,0.0f);
				}
				Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60],-90.0f,0.0f,0.0f);
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60],0.0f,5.0f*GameMath.Sin(MenuDefine.MenuTimer%360),0.0f);
			}
			if(MenuDefine.menuType==Episodes.WindowsCE) {
				// Scrolls texture 79 vertically, wrapping once every 3600 timer ticks; at
				// MenuTimer 1800 the offset is −0.5.
				Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79],0.0f,-(MenuDefine.MenuTimer%3600)/3600.0f);
				for(int u=81;u<=99;u++) {
					// Slot u moves toward the camera along z by u/200 per frame, so slot 81 moves
					// 0.405. Outside z 1 to 170 its alpha is set to 0, and once z drops below 0.1
					// it jumps back to z 175 at a random x in [−50, 50] and y in [−10, 50].
					Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[u],0.0f,0.0f,-(u/200.0f));
					if(Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[u])<1.0f||Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[u])>170.0f) Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[u],0.0f);
					if(Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[u])<0.1f) {
						Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[u],GameMath.Rnd(-50.0f,50.0f),GameMath.Rnd(-10.0f,50.0f),175.0f);
					}
					Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[u],0.0f,0.5f,0.0f);
				}
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78],0.1f,-0.15f,0.02f);
				Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60],-90.0f,0.0f,0.0f);
				Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60],0.0f,5.0f*GameMath.Sin(MenuDefine.MenuTimer%360),0.0f);
			}
			// Copies each model's hat_bone world position and rotation onto its hat at slot v+5,
			// so the hat follows the animated bone. This relies on OnInit having filled slots
			// 10–13.
			for(int v=5;v<=8;v++) {
				var w=Blitz3D.FindChild(MenuDefine.TitleMenuEntity[v],"hat_bone");
				Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[v+5],Blitz3D.EntityX(w,true),Blitz3D.EntityY(w,true),Blitz3D.EntityZ(w,true));
				Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[v+5],Blitz3D.EntityPitch(w,true),Blitz3D.EntityYaw(w,true),Blitz3D.EntityRoll(w,true));
			}
			int x=Blitz3D.MouseX();
			j=Blitz3D.MouseY();
			int k=0;
			// Hit circles are laid out on an 800×600 reference grid and scaled to the current
			// resolution, each with a radius of 75/800 of the screen width. At 1600×1200 the first
			// centre is (574, 448) with radius 150. Later tests overwrite k, so where circles
			// overlap the higher choice wins; outside all of them k stays 0.
			if(Math.Pow(x-Player.GfxWidth*287/800,2.0d)+Math.Pow(j-Player.GfxHeight*224/600,2.0d)<Math.Pow(75*Player.GfxWidth/800,2.0d)) k=1;
			if(Math.Pow(x-Player.GfxWidth*519/800,2.0d)+Math.Pow(j-Player.GfxHeight*229/600,2.0d)<Math.Pow(75*Player.GfxWidth/800,2.0d)) k=2;
			if(Math.Pow(x-Player.GfxWidth*173/800,2.0d)+Math.Pow(j-Player.GfxHeight*414/600,2.0d)<Math.Pow(75*Player.GfxWidth/800,2.0d)) k=3;
			if(Math.Pow(x-Player.GfxWidth*408/800,2.0d)+Math.Pow(j-Player.GfxHeight*414/600,2.0d)<Math.Pow(75*Player.GfxWidth/800,2.0d)) k=4;
			if(Math.Pow(x-Player.GfxWidth*631/800,2.0d)+Math.Pow(j-Player.GfxHeight*414/600,2.0d)<Math.Pow(75*Player.GfxWidth/800,2.0d)) k=5;
			// Each pair changes a model's animation only on the frame the hover enters or leaves
			// it, by comparing k with last frame's TitleMenuPointAt. Model 5 switches to mode 2
			// with sequence 2, models 6–8 loop sequences 11, 12 and 9, and the custom model just
			// spins 2° per frame while hovered.
			if(k==1&&MenuDefine.TitleMenuPointAt!=1) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[5],3),2,0.1f,15,0);
			if(k!=1&&MenuDefine.TitleMenuPointAt==1) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[5],3),1,0.05f,10,0);
			if(k==2&&MenuDefine.TitleMenuPointAt!=2) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[6],3),1,0.6f,11,0);
			if(k!=2&&MenuDefine.TitleMenuPointAt==2) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[6],3),1,0.12f,10,0);
			if(k==3&&MenuDefine.TitleMenuPointAt!=3) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[7],3),1,0.3f,12,0);
			if(k!=3&&MenuDefine.TitleMenuPointAt==3) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[7],3),1,0.08f,10,0);
			if(k==4&&MenuDefine.TitleMenuPointAt!=4) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[8],3),1,0.4f,9,0);
			if(k!=4&&MenuDefine.TitleMenuPointAt==4) Blitz3D.Animate(Blitz3D.GetChild(MenuDefine.TitleMenuEntity[8],3),1,0.1f,10,0);
			if(k==5) Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[9],0.0f,2.0f,0.0f);
			MenuDefine.TitleMenuPointAt=k;
			// A click counts only when the mouse mode is Responsive. Setting it to NonResponsive
			// at once keeps a held button from triggering again on later frames.
			if(Player.Mouse1&&Player.MouseGameMode==Player.MouseGameModes.Responsive&&k>0) {
				Player.MouseGameMode=Player.MouseGameModes.NonResponsive;
				i=0;
				// For presets 1–4, the sound in slot 177 is freed and replaced by the intro clip
				// from voice folder k, sound 132 plays now, and the start time goes into i for the
				// wait below.
				if(k>=1&&k<=4) {
					Menu.EndMenu();
					Blitz3D.FreeSound(SoundDefine.SoundFX[177]);
					SoundDefine.SoundFX[177]=Preload.MyLoadSound("Data/sound/voices/"+k+"/intro.wav");
					Sound.PlaySoundFXNow(132);
					i=Blitz3D.MilliSecs();
				}
				// Each preset sets the name, body texture, first accessory and its texture, size
				// and voice, then calls CreateNewPlayer before opening the main menu. Case 5 opens
				// the custom creation screen without building a player.
				switch(k) {
					case 1: {
						AdventuresCore.PlayerCharacterName="Stinky";
						AdventuresCore.PlayerTextureBody=1;
						AdventuresCore.PlayerAcc1=1;
						AdventuresCore.PlayerTexAcc1=1;
						AdventuresCore.PlayerAcc2=0;
						AdventuresCore.PlayerTexAcc2=0;
						AdventuresCore.PlayerSizeX=0.035f;
						AdventuresCore.PlayerSizeY=0.035f;
						AdventuresCore.PlayerSizeZ=0.035f;
						AdventuresCore.PlayerVoice=1;
						AdventuresCore.CreateNewPlayer();
						MenuManager.SetContent(new GuiMainMenu());
						break;
					}
					case 2: {
						AdventuresCore.PlayerCharacterName="Loof";
						AdventuresCore.PlayerTextureBody=2;
						AdventuresCore.PlayerAcc1=1;
						AdventuresCore.PlayerTexAcc1=2;
						AdventuresCore.PlayerAcc2=0;
						AdventuresCore.PlayerTexAcc2=0;
						AdventuresCore.PlayerSizeX=0.029f;
						AdventuresCore.PlayerSizeY=0.029f;
						AdventuresCore.PlayerSizeZ=0.029f;
						AdventuresCore.PlayerVoice=2;
						AdventuresCore.CreateNewPlayer();
						MenuManager.SetContent(new GuiMainMenu());
						break;
					}
					case 3: {
						AdventuresCore.PlayerCharacterName="Qookie";
						AdventuresCore.PlayerTextureBody=3;
						AdventuresCore.PlayerAcc1=1;
						AdventuresCore.PlayerTexAcc1=3;
						AdventuresCore.PlayerAcc2=0;
						AdventuresCore.PlayerTexAcc2=0;
						AdventuresCore.PlayerSizeX=0.038f;
						AdventuresCore.PlayerSizeY=0.038f;
						AdventuresCore.PlayerSizeZ=0.034f;
						AdventuresCore.PlayerVoice=3;
						AdventuresCore.CreateNewPlayer();
						MenuManager.SetContent(new GuiMainMenu());
						break;
					}
					case 4: {
						AdventuresCore.PlayerCharacterName="Peegue";
						AdventuresCore.PlayerTextureBody=4;
						AdventuresCore.PlayerAcc1=2;
						AdventuresCore.PlayerTexAcc1=1;
						AdventuresCore.PlayerAcc2=0;
						AdventuresCore.PlayerTexAcc2=0;
						AdventuresCore.PlayerSizeX=0.035f;
						AdventuresCore.PlayerSizeY=0.035f;
						AdventuresCore.PlayerSizeZ=0.035f;
						AdventuresCore.PlayerVoice=4;
						AdventuresCore.CreateNewPlayer();
						MenuManager.SetContent(new GuiMainMenu());
						break;
					}
					case 5: {
						Menu.EndMenu();
						MenuManager.SetContent(new GuiCreateCharacter());
						break;
					}
				}
				// For presets, spins on MilliSecs until at least 600 ms have passed since i. This
				// happens after the screen switch, so the current frame is held that long.
				if(k>=1&&k<=4) while(Blitz3D.MilliSecs()-i<=600);
			}
			// Labels are drawn every frame at fixed text positions, in the same order as hit
			// circles 1–5.
			Particles.DisplayText("Stinky",14.8f,11.2f,1.0f,1.0f,255,255,255);
			Particles.DisplayText("Loof",30.3f,11.2f,1.0f,1.0f,255,255,255);
			Particles.DisplayText("Qookie",7.5f,18.6f,1.0f,1.0f,255,255,255);
			Particles.DisplayText("Peegue",22.0f,18.6f,1.0f,1.0f,255,255,255);
			Particles.DisplayText("Custom",36.5f,18.6f,1.0f,1.0f,255,255,255);
			return true;
		}

		/// <summary>
		/// Escape only acts when OldPlayerCharacterName holds "..". It then restores the name kept
		/// in OldPlayerCharacterName2, clears the marker so the restore cannot repeat, and returns
		/// to the main menu; otherwise escape does nothing on this screen.
		/// </summary>
		public override void OnEscape() {
			if(AdventuresCore.OldPlayerCharacterName=="..") {
				AdventuresCore.PlayerCharacterName=AdventuresCore.OldPlayerCharacterName2;
				AdventuresCore.OldPlayerCharacterName="";
				Menu.EndMenu();
				MenuManager.SetContent(new GuiMainMenu());
			}
		}
	}
}
