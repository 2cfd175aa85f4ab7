/*
 * Runs one button object's update on each call: it decides whether a qualifying object is standing
 * on the button's tile, then fires the button's effect for its SubType. Effects include switching
 * objects whose ID is built from the button's ObjData slots, re-keying such objects, or issuing
 * Commands. State that persists between calls lives on the WOI itself: Status latches a press,
 * Data10 counts updates since release, and ObjData slots above 15 mark entries still waiting to be
 * applied. Values at or above 32 for SubType mirror the lower ones but skip RedoButtonTexture.
 */
using QuaveRia;
using WAPlayer.Core;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GlobalDefines;
using static QuaveRia.ObjectsWOITypeDefine;
using static QuaveRia.MeshControl;
using static WAPlayer.Adventures.AdventuresCore;
using static QuaveRia.GameMath;
using Particles = QuaveRia.Particles;

namespace WAPlayer.Adventures.Logic {

	public class ButtonLogic : BaseLogic {

		public override void Update(int i, Level level, WOI woi) {

			// Once the adventure indexed by ObjData[0] is completed, SubType 13 becomes 14, which
			// drops the case 13 command and the activation particle ring below.
			if (woi.SubType == 13 && AdventureCompleted[woi.ObjData[0]]) {
				woi.SubType = 14;
				RedoButtonTexture(woi);
			}
			// The tile is re-derived from the float position each update, so the tile tests below
			// follow the button if it moves.
			woi.TileX = (int)Floor(woi.X);
			woi.TileY = (int)Floor(woi.Y);
			woi.Z = 20 / 1000f;
			if (woi.Active == 1001) {
				bool blocked = false;
				for (int j = 0; j <= NofObjects - 1; j++) {
					// An object counts if it exists, has ButtonPush, and is not the button itself.
					// It must also be on the button's tile while MovementTimer is under 500, or on
					// its TileX2/TileY2 tile from 500 on, or be ObjType 243 on the tile.
					if (GameObjects[j].Exists && GameObjects[j].ButtonPush & i != j && ((GameObjects[j].TileX == woi.TileX & GameObjects[j].TileY == woi.TileY & GameObjects[j].MovementTimer < 500) | (GameObjects[j].TileX2 == woi.TileX && GameObjects[j].TileY2 == woi.TileY & GameObjects[j].MovementTimer >= 500) | (GameObjects[j].TileX == woi.TileX && GameObjects[j].TileY == woi.TileY && GameObjects[j].ObjType == 243))) {
						blocked = true;
						if (j != PlayerObject) {
							if (woi.SubType == 10 || woi.SubType == 13) {
								blocked = false;
							}
						}
						// ObjData[8] filters the presser: a positive value accepts only an object
						// with that ID, and -2 accepts only the player.
						if (woi.ObjData[8] > 0 && GameObjects[j].ID != woi.ObjData[8]) {
							blocked = false;
						}
						if (woi.ObjData[8] == -2 && j != PlayerObject) {
							blocked = false;
						}
						if (GameObjects[j].Flying / 10 == 1 && (j != PlayerObject | woi.SubType != 10 | woi.ObjData[5] != 1)) {
							blocked = false;
						}
						// For the rotating kinds, one of these object types writes the button's
						// tile into its ObjData[5..6] on arrival. From the next update it matches
						// that record and no longer counts, so it presses only once per tile it
						// arrives on.
						if (woi.SubType == 4 | woi.SubType == 36 | woi.SubType == 9 | woi.SubType == 41) {
							if (GameObjects[j].ObjType == 240 | GameObjects[j].ObjType == 241 | GameObjects[j].ObjType == 242 | GameObjects[j].ObjType == 243 | GameObjects[j].ObjType == 245) {
								if (GameObjects[j].ObjData[5] == woi.TileX && GameObjects[j].ObjData[6] == woi.TileY) {
									blocked = false;
								} else {
									GameObjects[j].ObjData[5] = woi.TileX;
									GameObjects[j].ObjData[6] = woi.TileY;
								}
							}
						}
					}
				}	// j
				if (blocked) {
					// Data10 is a release counter. Trace: pressed sets 0, the first free update
					// sets -1, then -2 … -6. The switch below first runs on the sixth free update
					// and on every free update after that.
					woi.Data10 = 0;
					Objects_EngineBase.ActivateButton(i);
				} else {
					if (woi.Data10 >= 0) {
						woi.Data10 = -1;
					} else {
						woi.Data10 = woi.Data10 - 1;
						if (woi.Data10 < -5) {
							switch (woi.SubType) {
								case 0:
								case 2:
								case 32:
								case 34:
									break;
								case 1:
								case 33:
									// Status == 1 makes the release effect run once; it is cleared
									// before the slot loop.
									if (!blocked && woi.Status == 1) {
										woi.Status = 0;
										for (int j = 0; j <= 3; j++) {
											if (woi.ObjData[j] > 15) {
												bool loadlevel = false;
												for (int k = 0; k < NofObjects; k++) {
													if (GameObjects[k].Exists && GameObjects[k].ObjType == 90) {
														if (GameObjects[k].SubType == 1 || GameObjects[k].SubType == 33) {
															if (GameObjects[k].Status == 1) {
																for (int l = 0; l <= 3; l++) {
																	// Both sides compare with %16, so pending (above 15)
																	// and already-applied slots match alike. Example: 18
																	// with ObjData[j+4]=3 gives 2*5+3=13, the same as a
																	// slot 2 with 3. Another held button of the same
																	// kind that shares a target therefore keeps
																	// loadlevel true, and the targets are left alone.
																	if (woi.ObjData[j] % 16 * 5 + woi.ObjData[j + 4] == GameObjects[k].ObjData[l] % 16 * 5 + GameObjects[k].ObjData[l + 4]) {
																		loadlevel = true;
																	}
																}
															}
														}
													}
												}	// k
												if (!loadlevel) {
													for (int l = 0; l < NofObjects; l++) {
														// Target ID is 500 + (slot-16)*5 + ObjData[j+4]; for
														// 18 and 3 that is 500+10+3 = 513.
														if (GameObjects[l].Exists && GameObjects[l].ID == 500 + (woi.ObjData[j] - 16) * 5 + woi.ObjData[j + 4]) {
															if (GameObjects[l].ObjType == 10 || GameObjects[l].ObjType == 140 || GameObjects[l].ObjType == 20 || GameObjects[l].ObjType == 424) {
																ObjectsCore.ActivateObject(l);
															} else if (GameObjects[l].ObjType == 45) {
																if (GameObjects[l].ObjData[5] == 0) {
																	ObjectsCore.DeactivateObject(l);
																}
															} else if (GameObjects[l].ObjType != 46 && GameObjects[l].ObjType != 210 && GameObjects[l].ObjType != 432) {
																ObjectsCore.DeactivateObject(l);
															}
														}
													}	// l
												}
												// Subtracting 16 marks the slot applied so later
												// passes skip it.
												woi.ObjData[j] = woi.ObjData[j] - 16;
												if (woi.SubType < 32) {
													RedoButtonTexture(woi);
												}
											}
										}	// j
									}
									break;
								case 3:
								case 35:
									if (!blocked && woi.Status == 1) {
										woi.Status = 0;
										for (int j = 0; j <= 3; j++) {
											if (woi.ObjData[j] > 15) {
												// Later slots with the same pending value are
												// cleared too; this case touches no other objects.
												for (int k = j + 1; k <= 3; k++) {
													if (woi.ObjData[k] == woi.ObjData[j]) {
														woi.ObjData[k] = woi.ObjData[k] - 16;
													}
												}	// k
												woi.ObjData[j] = woi.ObjData[j] - 16;
												if (woi.SubType < 32) {
													RedoButtonTexture(woi);
												}
											}
										}	// j
									}
									break;
								case 4:
								case 36:
									// Status doubles as a rotation angle. While it is not a
									// multiple of 360 it gains 1 per update. Example: 361 while
									// unblocked drops to 1, climbs to 360, fires and resets to 0.
									// While blocked it runs on to 720 and fires there instead.
									woi.Yaw = (-(woi.Status % 360f));
									if (!blocked && woi.Status > 360) {
										woi.Status = woi.Status - 360;
									}
									if (woi.Status % 360 != 0) {
										woi.Status = woi.Status + 1;
									}
									if (woi.Status == 360 | woi.Status == 720) {
										if (woi.Status == 360) {
											woi.Status = 0;
										}
										for (int j = 0; j <= 3; j++) {
											if (woi.ObjData[j] > 15) {
												for (int k = 0; k < NofObjects; k++) {
													if (GameObjects[k].Exists && GameObjects[k].ID == 500 + (woi.ObjData[j] - 16) * 5 + woi.ObjData[j + 4]) {
														if (GameObjects[k].ObjType == 10 || GameObjects[k].ObjType == 140 || GameObjects[k].ObjType == 20 || GameObjects[k].ObjType == 424) {
															ObjectsCore.ActivateObject(k);
														} else if (GameObjects[k].ObjType != 210 && GameObjects[k].ObjType != 432) {
															if (GameObjects[k].ObjType == 45) {
																if (GameObjects[k].ObjData[5] == 0) {
																	ObjectsCore.DeactivateObject(k);
																}
															} else if (GameObjects[k].ObjType != 46) {
																ObjectsCore.DeactivateObject(k);
															}
														}
													}
												}	// k
												woi.ObjData[j] = woi.ObjData[j] - 16;
												if (woi.SubType < 32) {
													RedoButtonTexture(woi);
												}
											}
										}	// j
									}
									break;
								case 5:
								case 6:
								case 37:
								case 38:
									if (!blocked && woi.Status == 1) {
										woi.Status = 0;
										// j takes 0 and 2, so the slot pairs 0/1 and 2/3 are each
										// reduced for SubType%32 == 6. The texture is redone on
										// both passes whatever the SubType.
										for (byte j = 0; j <= 2; j = (byte)(j + 2)) {
											if (woi.SubType % 32 == 6 && woi.ObjData[j] > 15) {
												woi.ObjData[j] = woi.ObjData[j] - 16;
												woi.ObjData[j + 1] = woi.ObjData[j + 1] - 16;
											}
											RedoButtonTexture(woi);
										}	// j
									}
									break;
								case 7:
								case 8:
								case 39:
								case 40:
									if (!blocked && woi.Status == 1) {
										woi.Status = 0;
										byte j = 0;
										if (woi.SubType % 32 == 8 && woi.ObjData[j] > 15) {
											woi.ObjData[j] = woi.ObjData[j] - 16;
											woi.ObjData[j + 1] = woi.ObjData[j + 1] - 16;
										}
										RedoButtonTexture(woi);
									}
									break;
							}
						}
					}	//  woi.Data10 < -5
				}
				// This switch runs on every update while Active is 1001, independent of the Data10
				// delay.
				switch (woi.SubType) {
					case 9:
					case 41:
						woi.Yaw = (-(woi.Status % 360f));
						if (!blocked && woi.Status > 360) {
							woi.Status = woi.Status - 360;
						}
						if (woi.Status % 360 != 0) {
							woi.Status = woi.Status + 1;
						}
						if (woi.Status == 360 | woi.Status == 720) {
							if (woi.Status == 360) {
								woi.Status = 0;
							}
							byte j = 0;
							// After the subtraction, objects keyed by ObjData[1]/[3] are re-keyed
							// to ObjData[0]/[2]. Example: 18,19,1,2 becomes 2,3, so ID 517 turns
							// into 511.
							if (woi.ObjData[j] > 15) {
								woi.ObjData[j] = woi.ObjData[j] - 16;
								woi.ObjData[j + 1] = woi.ObjData[j + 1] - 16;
								for (int k = 0; k <= NofObjects - 1; k++) {
									if (GameObjects[k].Exists && GameObjects[k].ID == 500 + (woi.ObjData[j + 1]) * 5 + woi.ObjData[j + 3]) {
										if (GameObjects[k].ObjType == 10) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoGateTexture(GameObjects[k]);
										} else if (GameObjects[k].ObjType == 30) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											// (ID-500)/5 uses integer division; for 511 it yields
											// 2, the new ObjData[0].
											TextureTeleporterMesh(GameObjects[k].Entity, (GameObjects[k].ID - 500) / 5);
										} else if (GameObjects[k].ObjType == 210) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoTransporterTexture(GameObjects[k]);
										} else if (GameObjects[k].ObjType == 45 | GameObjects[k].ObjType == 46) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoTransporterTexture(GameObjects[k]);
										} else if (GameObjects[k].ObjType == 410) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoFlipBridgeTexture(GameObjects[k]);
										} else if (GameObjects[k].ObjType == 40) {
											// ObjType 40 keeps its matched ID and takes
											// ObjData[1]-8. It only changes when its own SubType
											// is 1 or ObjData[1] is in 8..11.
											if (GameObjects[k].SubType == 1 | (woi.ObjData[j + 1] > 7 && woi.ObjData[j + 1] < 12)) {
												GameObjects[k].ID = 500 + (woi.ObjData[j + 1]) * 5 + woi.ObjData[j + 3];
												GameObjects[k].ObjData[0] = woi.ObjData[j + 1] - 8;
												GameObjects[k].ObjData[1] = woi.ObjData[j + 3];
												RedoSteppingStoneTexture(GameObjects[k]);
											}
										} else if (GameObjects[k].ObjType == 432) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoPushbotTexture(GameObjects[k]);
										} else if (GameObjects[k].ObjType == 281) {
											GameObjects[k].ID = 500 + (woi.ObjData[j]) * 5 + woi.ObjData[j + 2];
											GameObjects[k].ObjData[0] = woi.ObjData[j];
											GameObjects[k].ObjData[1] = woi.ObjData[j + 2];
											RedoSucTubeMesh(GameObjects[k]);
										}
									}
								}	// k
								RedoButtonTexture(woi);
							}
						}
						break;
					case 10:
						if (blocked) {
							Commands.ActivateCommand(7, woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], woi.ObjData[4]);
						}
						break;
					case 11:
						if (blocked) {
							if (woi.ObjData[0] == 0) {
								// Mode 0 is a repeating countdown. With ObjData[5]=3 and [6]=0,
								// [6] is seeded to 3, and [5] goes 2,1,0. The fourth blocked
								// update fires command 61 and reloads 3, so it fires every fourth
								// blocked update.
								if (woi.ObjData[6] == 0) {
									woi.ObjData[6] = woi.ObjData[5];
								}
								if (woi.ObjData[5] <= 0) {
									woi.ObjData[5] = woi.ObjData[6];
									if (GameMode != GameStates.DialogInterchange) {
										Commands.ActivateCommand(61, woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], 0);
									}

									if (woi.ObjData[4] == 1) {
										woi.Active = 0;
									}
								} else {
									woi.ObjData[5]--;
								}
							} else if (woi.ObjData[0] == 1) {
								Commands.ActivateCommand(62, woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], woi.ObjData[4]);
								Commands.ActivateCommand(63, woi.ObjData[1], woi.ObjData[6], woi.ObjData[7], woi.ObjData[9]);
								if (woi.ObjData[5] != 0) {
									woi.Active = 0;
								}
							} else if (woi.ObjData[0] == 2) {
								Commands.ActivateCommand(64, woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], 0);
								if (woi.ObjData[4] == 1) {
									woi.Active = 0;
								} else {
									// Active leaves 1001 either way, so this block stops running
									// until Active is back at 1001.
									woi.Active = 1;
									woi.ActivationSpeed = 2;
								}
							}
						}
						break;
					case 13:
						if (blocked) {
							Commands.ActivateCommand(8, woi.ObjData[0], 0, 0, 0);
						}

						break;
					case 15:
						// The Status latch makes this fire once per press, and ObjData[5] == 1
						// makes it once ever.
						if (blocked && woi.Status == 0) {
							Commands.ActivateCommand(woi.ObjData[0], woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], woi.ObjData[4]);
							if (woi.ObjData[5] == 1) {
								woi.Active = 0;
							}
							woi.Status = 1;
						}
						if (!blocked && woi.Status == 1) {
							woi.Status = 0;
						}
						break;
					case 16:
					case 17:
					case 48:
					case 49:
						if (!blocked && woi.Status == 1) {
							woi.Status = 0;
						}
						break;
				}
			}
			if (woi.SubType == 13 && woi.Active > 20 && woi.LastActive <= 20) {
				// Sin and Cos take degrees here, so j = 0..340 in steps of 20 places 18 particles
				// on a ring of radius 0.3 around the tile centre. The ring appears on the update
				// where Active first rises past 20.
				for (float j = 0; j <= 359; j = j + 20) {
					Particles.AddParticle(19, (woi.TileX + 0.5f + 0.3f * Sin(j)), 0, (-woi.TileY - 0.5f - 0.3f * Cos(j)), 0, 0.1f, 0.02f * Sin(j), 4f / 1000f, -0.02f * Cos(j), 8, 2f / 1000f, 0, -0f, 0, 70, 4, 255, 255, 255);
				}
			}
		}
	}
}
