/*
 * Resets, reads and writes one world-object record and hands out slots in the shared GameObjects
 * list. Two reader/writer pairs cover the same record: FillObjectFromFile and WriteObjectToFile
 * work on a BlitzEngine stream, and FillObject and WriteObject extend BinaryReader and
 * BinaryWriter. Both pairs visit the fields in the same fixed order, so that order is the record
 * layout, and any field added, moved or retyped must change in all four methods together.
 * CreateNewObject uses NofObjects as the next free slot: it reuses or appends a list entry and
 * resets it through FillObjectWithDefaults before counting it.
 */
using BlitzEngine;
using System;
using System.IO;

namespace QuaveRia
{
    public static class ObjectsWOIType
    {
        /// <summary>
        /// Puts every field of an existing record into its starting state in place; it assigns
        /// nothing to the woi reference itself. Exists, Entity and Texture are set here but are
        /// never part of the stored record, so this is the only place in this class that gives them
        /// a value.
        /// </summary>
        public static void FillObjectWithDefaults(ObjectsWOITypeDefine.WOI woi)
        {
            //Model
            woi.Exists = true;
            // The engine handles are only cleared; any entity or texture the record pointed to
            // before is neither touched nor released here.
            woi.Entity = null;
            woi.Texture = null;
            woi.ModelName = "";
            woi.TextureName = "";

            // Per-axis scales start at 1 and the position and rotation adjustments start at 0.
            woi.XScale = 1;
            woi.YScale = 1;
            woi.ZScale = 1;
            woi.XAdjust = 0;
            woi.YAdjust = 0;
            woi.ZAdjust = 0;
            woi.PitchAdjust = 0;
            woi.YawAdjust = 0;
            woi.RollAdjust = 0;

            //Movement
            woi.X = 00.0f;
            woi.Y = 00.0f;
            woi.Z = 00.0f;
            // The old position starts at -999 while X, Y and Z start at 0, so the stored old and
            // current positions differ right after a reset.
            woi.OldX = -999;
            woi.OldY = -999;
            woi.OldZ = -999;
            woi.DX = 0;
            woi.DY = 0;
            woi.DZ = 0;
            woi.Pitch = 0;
            woi.Yaw = 0;
            woi.Roll = 0;
            woi.Pitch2 = 0;
            woi.Yaw2 = 0;
            woi.Roll2 = 0;
            woi.XGoal = 0;
            woi.YGoal = 0;
            woi.ZGoal = 0;
            woi.MovementType = 0;
            woi.MovementTypeData = 0;
            woi.Speed = 0;
            woi.Radius = 0;
            woi.RadiusType = 0;
            woi.Data10 = 0;
            woi.PushDX = 0;
            woi.PushDY = 0;
            woi.AttackPower = 0;
            woi.DefensePower = 0;

            //Misc
            woi.DestructionType = 0;
            // ID, Child, Parent, Linked and LinkBack all start at -1, while the other integer
            // fields start at 0.
            woi.ID = -1;
            woi.ObjType = 0;
            woi.SubType = 0;
            woi.Active = 0;
            woi.LastActive = 0;
            woi.ActivationType = 0;
            woi.ActivationSpeed = 0;
            woi.Status = 0;
            woi.Timer = 0;
            woi.TimerMax1 = 0;
            woi.TimerMax2 = 0;
            // These flags are bools in memory, but every reader and writer here stores them as
            // 32-bit integers.
            woi.Teleportable = false;
            woi.ButtonPush = false;
            woi.WaterReact = 0;
            woi.Telekinesisable = 0;
            woi.Freezable = 0;
            woi.Reactive = true;
            woi.Child = -1;
            woi.Parent = -1;
            // The loops write into ObjData and TextData rather than allocating them, so the record
            // must already hold arrays of at least 10 and 4 entries. With shorter arrays the loop
            // throws IndexOutOfRangeException partway through the reset. Any entries past those
            // counts are left unchanged.
            for (int i = 0; i <= 9; i++)
            {
                woi.ObjData[i] = 0;
            }
            for (int i = 0; i <= 3; i++)
            {
                woi.TextData[i] = "";
            }
            woi.Talkable = 0;
            woi.CurrentAnim = 0;
            woi.StandardAnim = 0;
            woi.TileX = 0;
            woi.TileY = 0;
            woi.TileX2 = 0;
            woi.TileY2 = 0;
            woi.MovementTimer = 0;
            woi.MovementSpeed = 0;
            woi.MoveXGoal = 0;
            woi.MoveYGoal = 0;
            woi.TileTypeCollision = 0;
            woi.ObjectTypeCollision = 0;
            woi.Caged = false;
            woi.Dead = 0;
            woi.DeadTimer = 0;
            woi.Exclamation = 0;
            woi.Shadow = 0;
            // -1 is also the value WriteObjectToFile and WriteObject write for these two fields
            // when writeLink is false, so a record saved that way reads back in its reset link
            // state.
            woi.Linked = -1;
            woi.LinkBack = -1;
            woi.Flying = 0;
            woi.Frozen = 0;
            woi.Indigo = 0;
            woi.FutureInt24 = 0;
            woi.FutureInt25 = 0;

            //**********NEW**********
            woi.ScaleAdjust = 0;
            woi.ScaleXAdjust = 1;
            woi.ScaleYAdjust = 1;
            woi.ScaleZAdjust = 1;

            //Extra Stuff
            woi.FutureFloat5 = 0;
            woi.FutureFloat6 = 0;
            woi.FutureFloat7 = 0;
            woi.FutureFloat8 = 0;
            woi.FutureFloat9 = 0;
            woi.FutureFloat10 = 0;
            woi.FutureString1 = "";
            woi.FutureString2 = "";
        }

        /// <summary>
        /// Overwrites the record from the stream in the same order WriteObjectToFile uses. Exists,
        /// Entity and Texture are not read, so they keep whatever values the object already had.
        /// Calling FillObjectWithDefaults first therefore gives a loaded object Exists true and
        /// null handles. Every other field, including the ObjData and TextData entries, comes from
        /// the stream.
        /// </summary>
        public static void FillObjectFromFile(ObjectsWOITypeDefine.WOI woi, BlitzEngine.Stream file)
        {
            //Model Stuff
            woi.ModelName = Blitz3D.ReadString(file).Replace('\\', '/');
            woi.TextureName = Blitz3D.ReadString(file).Replace('\\', '/');
            woi.XScale = Blitz3D.ReadFloat(file);
            woi.YScale = Blitz3D.ReadFloat(file);
            woi.ZScale = Blitz3D.ReadFloat(file);
            woi.XAdjust = Blitz3D.ReadFloat(file);
            woi.YAdjust = Blitz3D.ReadFloat(file);
            woi.ZAdjust = Blitz3D.ReadFloat(file);
            woi.PitchAdjust = Blitz3D.ReadFloat(file);
            woi.YawAdjust = Blitz3D.ReadFloat(file);
            woi.RollAdjust = Blitz3D.ReadFloat(file);

            //Movement Stuff
            woi.X = Blitz3D.ReadFloat(file);
            woi.Y = Blitz3D.ReadFloat(file);
            woi.Z = Blitz3D.ReadFloat(file);
            // The stored old position replaces the -999 reset value, so after a load the old and
            // current positions are whatever the file holds.
            woi.OldX = Blitz3D.ReadFloat(file);
            woi.OldY = Blitz3D.ReadFloat(file);
            woi.OldZ = Blitz3D.ReadFloat(file);
            woi.DX = Blitz3D.ReadFloat(file);
            woi.DY = Blitz3D.ReadFloat(file);
            woi.DZ = Blitz3D.ReadFloat(file);
            woi.Pitch = Blitz3D.ReadFloat(file);
            woi.Yaw = Blitz3D.ReadFloat(file);
            woi.Roll = Blitz3D.ReadFloat(file);
            woi.Pitch2 = Blitz3D.ReadFloat(file);
            woi.Yaw2 = Blitz3D.ReadFloat(file);
            woi.Roll2 = Blitz3D.ReadFloat(file);
            woi.XGoal = Blitz3D.ReadFloat(file);
            woi.YGoal = Blitz3D.ReadFloat(file);
            woi.ZGoal = Blitz3D.ReadFloat(file);
            // Integer and float fields are interleaved here. Reading a field with the wrong one of
            // ReadInt and ReadFloat keeps the stream position correct but turns the value into
            // garbage.
            woi.MovementType = Blitz3D.ReadInt(file);
            woi.MovementTypeData = Blitz3D.ReadInt(file);
            woi.Speed = Blitz3D.ReadFloat(file);
            woi.Radius = Blitz3D.ReadFloat(file);
            woi.RadiusType = Blitz3D.ReadInt(file);
            woi.Data10 = Blitz3D.ReadInt(file);
            woi.PushDX = Blitz3D.ReadFloat(file);
            woi.PushDY = Blitz3D.ReadFloat(file);
            woi.AttackPower = Blitz3D.ReadInt(file);
            woi.DefensePower = Blitz3D.ReadInt(file);
            woi.DestructionType = Blitz3D.ReadInt(file);

            //Misc Stuff
            woi.ID = Blitz3D.ReadInt(file);
            woi.ObjType = Blitz3D.ReadInt(file);
            woi.SubType = Blitz3D.ReadInt(file);
            woi.Active = Blitz3D.ReadInt(file);
            woi.LastActive = Blitz3D.ReadInt(file);
            woi.ActivationType = Blitz3D.ReadInt(file);
            woi.ActivationSpeed = Blitz3D.ReadInt(file);
            woi.Status = Blitz3D.ReadInt(file);
            woi.Timer = Blitz3D.ReadInt(file);
            woi.TimerMax1 = Blitz3D.ReadInt(file);
            woi.TimerMax2 = Blitz3D.ReadInt(file);
            // Any non-zero integer reads as true. On write the flag becomes 1, so a stored 5 loads
            // as true and is saved back as 1.
            woi.Teleportable = Blitz3D.ReadInt(file) != 0;
            woi.ButtonPush = Blitz3D.ReadInt(file) != 0;
            woi.WaterReact = Blitz3D.ReadInt(file);
            woi.Telekinesisable = Blitz3D.ReadInt(file);
            woi.Freezable = Blitz3D.ReadInt(file);
            woi.Reactive = Blitz3D.ReadInt(file) != 0;
            woi.Child = Blitz3D.ReadInt(file);
            woi.Parent = Blitz3D.ReadInt(file);
            // Reads exactly 10 integers and 4 strings into the existing arrays, matching the
            // counts the writers emit.
            for (int i = 0; i <= 9; i++)
            {
                woi.ObjData[i] = Blitz3D.ReadInt(file);
            }
            for (int i = 0; i <= 3; i++)
            {
                // The four text slots get the same slash conversion as the model and texture
                // names.
                woi.TextData[i] = Blitz3D.ReadString(file).Replace('\\', '/');
            }
            woi.Talkable = Blitz3D.ReadInt(file);
            woi.CurrentAnim = Blitz3D.ReadInt(file);
            woi.StandardAnim = Blitz3D.ReadInt(file);
            woi.TileX = Blitz3D.ReadInt(file);
            woi.TileY = Blitz3D.ReadInt(file);
            woi.TileX2 = Blitz3D.ReadInt(file);
            woi.TileY2 = Blitz3D.ReadInt(file);
            woi.MovementTimer = Blitz3D.ReadInt(file);
            woi.MovementSpeed = Blitz3D.ReadInt(file);
            woi.MoveXGoal = Blitz3D.ReadInt(file);
            woi.MoveYGoal = Blitz3D.ReadInt(file);
            woi.TileTypeCollision = Blitz3D.ReadInt(file);
            woi.ObjectTypeCollision = Blitz3D.ReadInt(file);
            woi.Caged = Blitz3D.ReadInt(file) != 0;
            woi.Dead = Blitz3D.ReadInt(file);
            woi.DeadTimer = Blitz3D.ReadInt(file);
            woi.Exclamation = Blitz3D.ReadInt(file);
            woi.Shadow = Blitz3D.ReadInt(file);
            woi.Linked = Blitz3D.ReadInt(file);
            woi.LinkBack = Blitz3D.ReadInt(file);
            woi.Flying = Blitz3D.ReadInt(file);
            woi.Frozen = Blitz3D.ReadInt(file);
            woi.Indigo = Blitz3D.ReadInt(file);
            woi.FutureInt24 = Blitz3D.ReadInt(file);
            woi.FutureInt25 = Blitz3D.ReadInt(file);

            //**********NEW**********
            woi.ScaleAdjust = Blitz3D.ReadFloat(file);
            woi.ScaleXAdjust = Blitz3D.ReadFloat(file);
            woi.ScaleYAdjust = Blitz3D.ReadFloat(file);
            woi.ScaleZAdjust = Blitz3D.ReadFloat(file);

            //Extra Stuff
            woi.FutureFloat5 = Blitz3D.ReadFloat(file);
            woi.FutureFloat6 = Blitz3D.ReadFloat(file);
            woi.FutureFloat7 = Blitz3D.ReadFloat(file);
            woi.FutureFloat8 = Blitz3D.ReadFloat(file);
            woi.FutureFloat9 = Blitz3D.ReadFloat(file);
            woi.FutureFloat10 = Blitz3D.ReadFloat(file);
            // Unlike the other strings, FutureString1 and FutureString2 are stored exactly as
            // read, with no slash conversion.
            woi.FutureString1 = Blitz3D.ReadString(file);
            woi.FutureString2 = Blitz3D.ReadString(file);
        }

        /// <summary>
        /// Emits the record in the same order that FillObjectFromFile reads it. Bools become 1 or
        /// 0, and all strings are written exactly as held. When writeLink is false, -1 is written
        /// in place of Linked and LinkBack. The record keeps the same size and field positions, and
        /// the in-memory object is not modified.
        /// </summary>
        public static void WriteObjectToFile(ObjectsWOITypeDefine.WOI woi, BlitzEngine.Stream file, bool writeLink = true)
        {
            //Model Stuff
            Blitz3D.WriteString(file, woi.ModelName);
            Blitz3D.WriteString(file, woi.TextureName);
            Blitz3D.WriteFloat(file, woi.XScale);
            Blitz3D.WriteFloat(file, woi.YScale);
            Blitz3D.WriteFloat(file, woi.ZScale);
            Blitz3D.WriteFloat(file, woi.XAdjust);
            Blitz3D.WriteFloat(file, woi.YAdjust);
            Blitz3D.WriteFloat(file, woi.ZAdjust);
            Blitz3D.WriteFloat(file, woi.PitchAdjust);
            Blitz3D.WriteFloat(file, woi.YawAdjust);
            Blitz3D.WriteFloat(file, woi.RollAdjust);

            //Movement Stuff
            Blitz3D.WriteFloat(file, woi.X);
            Blitz3D.WriteFloat(file, woi.Y);
            Blitz3D.WriteFloat(file, woi.Z);
            Blitz3D.WriteFloat(file, woi.OldX);
            Blitz3D.WriteFloat(file, woi.OldY);
            Blitz3D.WriteFloat(file, woi.OldZ);
            Blitz3D.WriteFloat(file, woi.DX);
            Blitz3D.WriteFloat(file, woi.DY);
            Blitz3D.WriteFloat(file, woi.DZ);
            Blitz3D.WriteFloat(file, woi.Pitch);
            Blitz3D.WriteFloat(file, woi.Yaw);
            Blitz3D.WriteFloat(file, woi.Roll);
            Blitz3D.WriteFloat(file, woi.Pitch2);
            Blitz3D.WriteFloat(file, woi.Yaw2);
            Blitz3D.WriteFloat(file, woi.Roll2);
            Blitz3D.WriteFloat(file, woi.XGoal);
            Blitz3D.WriteFloat(file, woi.YGoal);
            Blitz3D.WriteFloat(file, woi.ZGoal);
            Blitz3D.WriteInt(file, woi.MovementType);
            Blitz3D.WriteInt(file, woi.MovementTypeData);
            Blitz3D.WriteFloat(file, woi.Speed);
            Blitz3D.WriteFloat(file, woi.Radius);
            Blitz3D.WriteInt(file, woi.RadiusType);
            Blitz3D.WriteInt(file, woi.Data10);
            Blitz3D.WriteFloat(file, woi.PushDX);
            Blitz3D.WriteFloat(file, woi.PushDY);
            Blitz3D.WriteInt(file, woi.AttackPower);
            Blitz3D.WriteInt(file, woi.DefensePower);
            Blitz3D.WriteInt(file, woi.DestructionType);

            //Misc Stuff
            Blitz3D.WriteInt(file, woi.ID);
            Blitz3D.WriteInt(file, woi.ObjType);
            Blitz3D.WriteInt(file, woi.SubType);
            Blitz3D.WriteInt(file, woi.Active);
            Blitz3D.WriteInt(file, woi.LastActive);
            Blitz3D.WriteInt(file, woi.ActivationType);
            Blitz3D.WriteInt(file, woi.ActivationSpeed);
            Blitz3D.WriteInt(file, woi.Status);
            Blitz3D.WriteInt(file, woi.Timer);
            Blitz3D.WriteInt(file, woi.TimerMax1);
            Blitz3D.WriteInt(file, woi.TimerMax2);
            // Each bool is written as the integer 1 for true or 0 for false, the same width as the
            // surrounding integer fields.
            Blitz3D.WriteInt(file, woi.Teleportable ? 1 : 0);
            Blitz3D.WriteInt(file, woi.ButtonPush ? 1 : 0);
            Blitz3D.WriteInt(file, woi.WaterReact);
            Blitz3D.WriteInt(file, woi.Telekinesisable);
            Blitz3D.WriteInt(file, woi.Freezable);
            Blitz3D.WriteInt(file, woi.Reactive ? 1 : 0);
            Blitz3D.WriteInt(file, woi.Child);
            Blitz3D.WriteInt(file, woi.Parent);
            for (int i = 0; i <= 9; i++)
            {
                Blitz3D.WriteInt(file, woi.ObjData[i]);
            }
            for (int i = 0; i <= 3; i++)
            {
                Blitz3D.WriteString(file, woi.TextData[i]);
            }
            Blitz3D.WriteInt(file, woi.Talkable);
            Blitz3D.WriteInt(file, woi.CurrentAnim);
            Blitz3D.WriteInt(file, woi.StandardAnim);
            Blitz3D.WriteInt(file, woi.TileX);
            Blitz3D.WriteInt(file, woi.TileY);
            Blitz3D.WriteInt(file, woi.TileX2);
            Blitz3D.WriteInt(file, woi.TileY2);
            Blitz3D.WriteInt(file, woi.MovementTimer);
            Blitz3D.WriteInt(file, woi.MovementSpeed);
            Blitz3D.WriteInt(file, woi.MoveXGoal);
            Blitz3D.WriteInt(file, woi.MoveYGoal);
            Blitz3D.WriteInt(file, woi.TileTypeCollision);
            Blitz3D.WriteInt(file, woi.ObjectTypeCollision);
            Blitz3D.WriteInt(file, woi.Caged ? 1 : 0);
            Blitz3D.WriteInt(file, woi.Dead);
            Blitz3D.WriteInt(file, woi.DeadTimer);
            Blitz3D.WriteInt(file, woi.Exclamation);
            Blitz3D.WriteInt(file, woi.Shadow);
            // Two -1 values stand in for the link pair, so the following fields keep their
            // positions. Only the stored copy loses the links.
            if (writeLink)
            {
                Blitz3D.WriteInt(file, woi.Linked);
                Blitz3D.WriteInt(file, woi.LinkBack);
            }
            else
            {
                Blitz3D.WriteInt(file, -1);
                Blitz3D.WriteInt(file, -1);
            }
            Blitz3D.WriteInt(file, woi.Flying);
            Blitz3D.WriteInt(file, woi.Frozen);
            Blitz3D.WriteInt(file, woi.Indigo);
            Blitz3D.WriteInt(file, woi.FutureInt24);
            Blitz3D.WriteInt(file, woi.FutureInt25);

            //**********NEW**********
            Blitz3D.WriteFloat(file, woi.ScaleAdjust);
            Blitz3D.WriteFloat(file, woi.ScaleXAdjust);
            Blitz3D.WriteFloat(file, woi.ScaleYAdjust);
            Blitz3D.WriteFloat(file, woi.ScaleZAdjust);

            //Extra Stuff
            Blitz3D.WriteFloat(file, woi.FutureFloat5);
            Blitz3D.WriteFloat(file, woi.FutureFloat6);
            Blitz3D.WriteFloat(file, woi.FutureFloat7);
            Blitz3D.WriteFloat(file, woi.FutureFloat8);
            Blitz3D.WriteFloat(file, woi.FutureFloat9);
            Blitz3D.WriteFloat(file, woi.FutureFloat10);
            Blitz3D.WriteString(file, woi.FutureString1);
            Blitz3D.WriteString(file, woi.FutureString2);
        }

        /// <summary>
        /// Does the same job as FillObjectFromFile through a BinaryReader, in the same field order.
        /// Floats are read with ReadSingle and integers with ReadInt32. If the stream ends early,
        /// BinaryReader throws EndOfStreamException and the record stays partly overwritten. Fields
        /// read before the failure hold new values, and the rest keep their earlier ones.
        /// </summary>
        public static void FillObject(this BinaryReader br, ObjectsWOITypeDefine.WOI woi)
        {
            //Model Stuff
            woi.ModelName = br.ReadBlitzString().Replace('\\', '/');
            woi.TextureName = br.ReadBlitzString().Replace('\\', '/');
            woi.XScale = br.ReadSingle();
            woi.YScale = br.ReadSingle();
            woi.ZScale = br.ReadSingle();
            woi.XAdjust = br.ReadSingle();
            woi.YAdjust = br.ReadSingle();
            woi.ZAdjust = br.ReadSingle();
            woi.PitchAdjust = br.ReadSingle();
            woi.YawAdjust = br.ReadSingle();
            woi.RollAdjust = br.ReadSingle();

            //Movement Stuff
            woi.X = br.ReadSingle();
            woi.Y = br.ReadSingle();
            woi.Z = br.ReadSingle();
            woi.OldX = br.ReadSingle();
            woi.OldY = br.ReadSingle();
            woi.OldZ = br.ReadSingle();
            woi.DX = br.ReadSingle();
            woi.DY = br.ReadSingle();
            woi.DZ = br.ReadSingle();
            woi.Pitch = br.ReadSingle();
            woi.Yaw = br.ReadSingle();
            woi.Roll = br.ReadSingle();
            woi.Pitch2 = br.ReadSingle();
            woi.Yaw2 = br.ReadSingle();
            woi.Roll2 = br.ReadSingle();
            woi.XGoal = br.ReadSingle();
            woi.YGoal = br.ReadSingle();
            woi.ZGoal = br.ReadSingle();
            woi.MovementType = br.ReadInt32();
            woi.MovementTypeData = br.ReadInt32();
            woi.Speed = br.ReadSingle();
            woi.Radius = br.ReadSingle();
            woi.RadiusType = br.ReadInt32();
            woi.Data10 = br.ReadInt32();
            woi.PushDX = br.ReadSingle();
            woi.PushDY = br.ReadSingle();
            woi.AttackPower = br.ReadInt32();
            woi.DefensePower = br.ReadInt32();
            woi.DestructionType = br.ReadInt32();

            //Misc Stuff
            woi.ID = br.ReadInt32();
            woi.ObjType = br.ReadInt32();
            woi.SubType = br.ReadInt32();
            woi.Active = br.ReadInt32();
            woi.LastActive = br.ReadInt32();
            woi.ActivationType = br.ReadInt32();
            woi.ActivationSpeed = br.ReadInt32();
            woi.Status = br.ReadInt32();
            woi.Timer = br.ReadInt32();
            woi.TimerMax1 = br.ReadInt32();
            woi.TimerMax2 = br.ReadInt32();
            // Flags are decoded with the same rule as the Blitz reader: any non-zero Int32 becomes
            // true.
            woi.Teleportable = br.ReadInt32() != 0;
            woi.ButtonPush = br.ReadInt32() != 0;
            woi.WaterReact = br.ReadInt32();
            woi.Telekinesisable = br.ReadInt32();
            woi.Freezable = br.ReadInt32();
            woi.Reactive = br.ReadInt32() != 0;
            woi.Child = br.ReadInt32();
            woi.Parent = br.ReadInt32();
            for (int i = 0; i <= 9; i++)
            {
                woi.ObjData[i] = br.ReadInt32();
            }
            for (int i = 0; i <= 3; i++)
            {
                woi.TextData[i] = br.ReadBlitzString().Replace('\\', '/');
            }
            woi.Talkable = br.ReadInt32();
            woi.CurrentAnim = br.ReadInt32();
            woi.StandardAnim = br.ReadInt32();
            woi.TileX = br.ReadInt32();
            woi.TileY = br.ReadInt32();
            woi.TileX2 = br.ReadInt32();
            woi.TileY2 = br.ReadInt32();
            woi.MovementTimer = br.ReadInt32();
            woi.MovementSpeed = br.ReadInt32();
            woi.MoveXGoal = br.ReadInt32();
            woi.MoveYGoal = br.ReadInt32();
            woi.TileTypeCollision = br.ReadInt32();
            woi.ObjectTypeCollision = br.ReadInt32();
            woi.Caged = br.ReadInt32() != 0;
            woi.Dead = br.ReadInt32();
            woi.DeadTimer = br.ReadInt32();
            woi.Exclamation = br.ReadInt32();
            woi.Shadow = br.ReadInt32();
            // Link indices are read exactly as stored. A record written with writeLink false
            // yields -1 here.
            woi.Linked = br.ReadInt32();
            woi.LinkBack = br.ReadInt32();
            woi.Flying = br.ReadInt32();
            woi.Frozen = br.ReadInt32();
            woi.Indigo = br.ReadInt32();
            woi.FutureInt24 = br.ReadInt32();
            woi.FutureInt25 = br.ReadInt32();

            //**********NEW**********
            woi.ScaleAdjust = br.ReadSingle();
            woi.ScaleXAdjust = br.ReadSingle();
            woi.ScaleYAdjust = br.ReadSingle();
            woi.ScaleZAdjust = br.ReadSingle();

            //Extra Stuff
            woi.FutureFloat5 = br.ReadSingle();
            woi.FutureFloat6 = br.ReadSingle();
            woi.FutureFloat7 = br.ReadSingle();
            woi.FutureFloat8 = br.ReadSingle();
            woi.FutureFloat9 = br.ReadSingle();
            woi.FutureFloat10 = br.ReadSingle();
            // The two trailing strings are taken without slash conversion, matching
            // FillObjectFromFile.
            woi.FutureString1 = br.ReadBlitzString();
            woi.FutureString2 = br.ReadBlitzString();
        }

        /// <summary>
        /// Writes the record through a BinaryWriter in the order FillObject reads it, with the same
        /// bool-to-1/0 and writeLink handling as WriteObjectToFile. Each bw.Write call picks its
        /// overload from the C# type of the field it is given. The number of bytes written per
        /// field therefore follows the WOI field types, which must match the ReadSingle or
        /// ReadInt32 call at the same position in FillObject.
        /// </summary>
        public static void WriteObject(this BinaryWriter bw, ObjectsWOITypeDefine.WOI woi, bool writeLink = true)
        {
            //Model Stuff
            bw.WriteBlitzString(woi.ModelName);
            bw.WriteBlitzString(woi.TextureName);
            // These values are passed to the overload for the field's own type, so their bytes
            // must match the ReadSingle calls at the same positions in FillObject.
            bw.Write(woi.XScale);
            bw.Write(woi.YScale);
            bw.Write(woi.ZScale);
            bw.Write(woi.XAdjust);
            bw.Write(woi.YAdjust);
            bw.Write(woi.ZAdjust);
            bw.Write(woi.PitchAdjust);
            bw.Write(woi.YawAdjust);
            bw.Write(woi.RollAdjust);

            //Movement Stuff
            bw.Write(woi.X);
            bw.Write(woi.Y);
            bw.Write(woi.Z);
            bw.Write(woi.OldX);
            bw.Write(woi.OldY);
            bw.Write(woi.OldZ);
            bw.Write(woi.DX);
            bw.Write(woi.DY);
            bw.Write(woi.DZ);
            bw.Write(woi.Pitch);
            bw.Write(woi.Yaw);
            bw.Write(woi.Roll);
            bw.Write(woi.Pitch2);
            bw.Write(woi.Yaw2);
            bw.Write(woi.Roll2);
            bw.Write(woi.XGoal);
            bw.Write(woi.YGoal);
            bw.Write(woi.ZGoal);
            bw.Write(woi.MovementType);
            bw.Write(woi.MovementTypeData);
            bw.Write(woi.Speed);
            bw.Write(woi.Radius);
            bw.Write(woi.RadiusType);
            bw.Write(woi.Data10);
            bw.Write(woi.PushDX);
            bw.Write(woi.PushDY);
            bw.Write(woi.AttackPower);
            bw.Write(woi.DefensePower);
            bw.Write(woi.DestructionType);

            //Misc Stuff
            bw.Write(woi.ID);
            bw.Write(woi.ObjType);
            bw.Write(woi.SubType);
            bw.Write(woi.Active);
            bw.Write(woi.LastActive);
            bw.Write(woi.ActivationType);
            bw.Write(woi.ActivationSpeed);
            bw.Write(woi.Status);
            bw.Write(woi.Timer);
            bw.Write(woi.TimerMax1);
            bw.Write(woi.TimerMax2);
            // The ternaries produce int values, so each flag takes the Int32 overload and matches
            // the ReadInt32 in FillObject.
            bw.Write(woi.Teleportable ? 1 : 0);
            bw.Write(woi.ButtonPush ? 1 : 0);
            bw.Write(woi.WaterReact);
            bw.Write(woi.Telekinesisable);
            bw.Write(woi.Freezable);
            bw.Write(woi.Reactive ? 1 : 0);
            bw.Write(woi.Child);
            bw.Write(woi.Parent);
            for (int i = 0; i <= 9; i++)
            {
                bw.Write(woi.ObjData[i]);
            }
            for (int i = 0; i <= 3; i++)
            {
                bw.WriteBlitzString(woi.TextData[i]);
            }
            bw.Write(woi.Talkable);
            bw.Write(woi.CurrentAnim);
            bw.Write(woi.StandardAnim);
            bw.Write(woi.TileX);
            bw.Write(woi.TileY);
            bw.Write(woi.TileX2);
            bw.Write(woi.TileY2);
            bw.Write(woi.MovementTimer);
            bw.Write(woi.MovementSpeed);
            bw.Write(woi.MoveXGoal);
            bw.Write(woi.MoveYGoal);
            bw.Write(woi.TileTypeCollision);
            bw.Write(woi.ObjectTypeCollision);
            bw.Write(woi.Caged ? 1 : 0);
            bw.Write(woi.Dead);
            bw.Write(woi.DeadTimer);
            bw.Write(woi.Exclamation);
            bw.Write(woi.Shadow);
            // With writeLink false, two Int32 -1 values keep the layout intact without changing
            // woi.Linked or woi.LinkBack.
            if (writeLink)
            {
                bw.Write(woi.Linked);
                bw.Write(woi.LinkBack);
            }
            else
            {
                bw.Write(-1);
                bw.Write(-1);
            }
            bw.Write(woi.Flying);
            bw.Write(woi.Frozen);
            bw.Write(woi.Indigo);
            bw.Write(woi.FutureInt24);
            bw.Write(woi.FutureInt25);

            //**********NEW**********
            bw.Write(woi.ScaleAdjust);
            bw.Write(woi.ScaleXAdjust);
            bw.Write(woi.ScaleYAdjust);
            bw.Write(woi.ScaleZAdjust);

            //Extra Stuff
            bw.Write(woi.FutureFloat5);
            bw.Write(woi.FutureFloat6);
            bw.Write(woi.FutureFloat7);
            bw.Write(woi.FutureFloat8);
            bw.Write(woi.FutureFloat9);
            bw.Write(woi.FutureFloat10);
            bw.WriteBlitzString(woi.FutureString1);
            bw.WriteBlitzString(woi.FutureString2);
        }

        #region Game Object Functions
        /// <summary>
        /// Returns the index of a freshly reset object and counts it as live. NofObjects is both
        /// the live count and the next slot, and GameObjects may hold entries past it that are
        /// reused here. For example, with Count 5 and NofObjects 3, slot 3 is replaced, NofObjects
        /// becomes 4, and 3 is returned. With Count 3 and NofObjects 3, the new object is appended
        /// at index 3.
        /// </summary>
        public static int CreateNewObject()
        {
            int objIndex = ObjectsWOITypeDefine.NofObjects;
            // A slot inside the list gets a brand-new WOI instead of a reset of the old instance.
            // Any code still holding the previous object at this index keeps that old object
            // unchanged.
            if (objIndex < ObjectsWOITypeDefine.GameObjects.Count)
            {
                ObjectsWOITypeDefine.GameObjects[objIndex] = new ObjectsWOITypeDefine.WOI();
            }
            else
            {
                // Here objIndex is at least Count. If it equals Count, Insert appends. If
                // NofObjects has grown past Count, List.Insert throws ArgumentOutOfRangeException
                // and the count is not incremented.
                ObjectsWOITypeDefine.GameObjects.Insert(objIndex, new ObjectsWOITypeDefine.WOI());
            }
            // The reset must run after the slot is filled, because it writes into the new WOI's
            // ObjData and TextData arrays.
            FillObjectWithDefaults(ObjectsWOITypeDefine.GameObjects[objIndex]);
            // The count is raised only after the slot is filled and reset, and the index returned
            // is the value from before the increment.
            ObjectsWOITypeDefine.NofObjects++;
            return objIndex;
        }

        /// <summary>
        /// Finds an object's position in GameObjects and returns -1 if it is not in the list.
        /// </summary>
        public static int GetGameObjectIndex(ObjectsWOITypeDefine.WOI thisObj)
        {
            // List.IndexOf scans the whole list from the start using the element type's equality.
            // That scan includes slots at or beyond NofObjects, so an object left past the live
            // count still returns its index.
            return ObjectsWOITypeDefine.GameObjects.IndexOf(thisObj);
        }
        #endregion
    }
}
