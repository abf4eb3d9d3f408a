/*
 * Gives script code running in the ILRuntime interpreter direct access to PelnoTra.RoleSkin's
 * methods, property accessors, implicit conversion, constructor and delegate fields, without a
 * reflective invoke on every call. Register finds each member by name and exact parameter types
 * and hands the AppDomain a static handler for it. The handlers below are what the interpreter
 * then runs in place of the real member. A method handler reads its arguments off the interpreter
 * stack from the top down and converts them to CLR types, freeing the object slots as it goes. It
 * then reads the receiver from the lowest slot, calls RoleSkin, and writes any result into that
 * lowest slot before returning the new stack top. Each field gets four handlers: an object-based
 * getter and setter, plus a pair that copy the value straight to or from a stack slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal partial class PelnoTra_RoleSkin_Binding
    {
        /// <summary>
        /// None of the handlers take effect until this runs against the AppDomain that executes the
        /// script code, so it has to be called before that code first reaches a RoleSkin member.
        /// Every lookup passes an exact Type array. Type.GetMethod returns null when no declared
        /// member matches, so any change to a RoleSkin signature must be mirrored in the array for
        /// that member.
        /// </summary>
        public static unsafe void Register(global::ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public plus Static and Instance finds both kinds of member. DeclaredOnly limits the
            // search to members written on RoleSkin itself, so anything RoleSkin inherits is not
            // picked up. Non-public members are never found with these flags.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // Reused by every registration below. Each block overwrites method (or field) and args
            // just before the call that uses them, so no block relies on what an earlier block
            // left in these variables.
            MethodBase method;
            FieldInfo field;
            Type[] args;
            // Every lookup and every handler works against this one CLR type. The handlers cast
            // each receiver they pull off the stack to it.
            Type type = typeof(global::PelnoTra.RoleSkin);

            // Parameter types are matched exactly and in declaration order. An enum parameter is
            // matched by its enum type, so typeof(int) here would not find Get.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType) };
            method = type.GetMethod("Get", flag, null, args, null);
            // From here on, a script call to RoleSkin.Get(EquipType) runs Get_0 below instead of a
            // reflective invoke.
            app.RegisterCLRMethodRedirection(method, Get_0);

            // GetFashionId has the same single-EquipType signature as Get, so the name alone tells
            // the two lookups apart.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType) };
            method = type.GetMethod("GetFashionId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetFashionId_1);

            // SetFashionShow is found only with EquipType first and Boolean second.
            // SetFashionShow_2 reads the two values back off the stack in the reverse order.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType), typeof(System.Boolean) };
            method = type.GetMethod("SetFashionShow", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetFashionShow_2);

            // The delegate parameter is matched by its closed generic type, Action<EntitySkin,
            // EntitySkin.EquipInfo>. A delegate type with the same shape but another name would
            // not match.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType), typeof(System.Int32), typeof(System.Action<PelroTo.EntitySkin, PelroTo.EntitySkin.EquipInfo>) };
            method = type.GetMethod("EquipWithType", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EquipWithType_3);
            // C# turns a property read into a call of the accessor method. The mountAnimPlayer
            // getter is therefore looked up by its accessor name, get_mountAnimPlayer, with an
            // empty parameter list.
            args = new Type[] { };
            method = type.GetMethod("get_mountAnimPlayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_mountAnimPlayer_4);

            // SetEnhanceLevel takes one Int32. Each block builds a fresh args array, so later
            // blocks cannot change an array already handed to GetMethod.
            args = new Type[] { typeof(System.Int32) };
            method = type.GetMethod("SetEnhanceLevel", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetEnhanceLevel_5);

            // SetFashionId takes EquipType, then Int32. The opposite order would find nothing.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType), typeof(System.Int32) };
            method = type.GetMethod("SetFashionId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetFashionId_6);

            // String, then Boolean. A PlayAnimation overload with any other parameter list is left
            // unregistered by this lookup.
            args = new Type[] { typeof(System.String), typeof(System.Boolean) };
            method = type.GetMethod("PlayAnimation", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PlayAnimation_7);
            // get_gender reads the gender property, which is a different member from the public
            // field m_gender bound further down.
            args = new Type[] { };
            method = type.GetMethod("get_gender", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_gender_8);

            // Gender and Career come from the global namespace, not from PelnoTra.
            args = new Type[] { typeof(global::Gender) };
            method = type.GetMethod("SetGender", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetGender_9);
            // career is read through get_career. Its setter is bound separately further down as
            // set_career.
            args = new Type[] { };
            method = type.GetMethod("get_career", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_career_10);

            // SetCareer (an ordinary method) and set_career (the property setter registered
            // further down) are separate members, and each gets its own handler.
            args = new Type[] { typeof(global::Career) };
            method = type.GetMethod("SetCareer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetCareer_11);
            args = new Type[] { };
            method = type.GetMethod("get_wingAnimPlayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_wingAnimPlayer_12);

            // Mount takes a single Int32.
            args = new Type[] { typeof(System.Int32) };
            method = type.GetMethod("Mount", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Mount_13);

            // UnEquip takes a single EquipType.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType) };
            method = type.GetMethod("UnEquip", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, UnEquip_14);

            args = new Type[] { typeof(System.Int32) };
            method = type.GetMethod("AwakenEnable", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, AwakenEnable_15);

            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType), typeof(System.Boolean) };
            method = type.GetMethod("HideEquip", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, HideEquip_16);

            // The parameter type is the Usage enum nested in PelnoTra.EquipTool, not a RoleSkin
            // type.
            args = new Type[] { typeof(global::PelnoTra.EquipTool.Usage) };
            method = type.GetMethod("MakeSuitForUsage", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MakeSuitForUsage_17);

            // The declared order is int, EquipType, EquipExtraData. Equip_18 pulls them off the
            // stack as EquipExtraData, EquipType, int, then passes them back in declared order.
            args = new Type[] { typeof(System.Int32), typeof(global::PelnoTra.RoleSkin.EquipType), typeof(global::PelnoTra.RoleSkin.EquipExtraData) };
            method = type.GetMethod("Equip", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Equip_18);

            // Polymorph has the same single-Int32 signature as Mount.
            args = new Type[] { typeof(System.Int32) };
            method = type.GetMethod("Polymorph", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Polymorph_19);
            // DisPolymorph takes no arguments, so the empty array selects only the parameterless
            // overload.
            args = new Type[] { };
            method = type.GetMethod("DisPolymorph", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, DisPolymorph_20);
            args = new Type[] { };
            method = type.GetMethod("AwakenDisable", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, AwakenDisable_21);

            // IsDirty takes a single EquipType.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType) };
            method = type.GetMethod("IsDirty", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsDirty_22);
            // mounted, wing and totemAnimPlayer are property getters, each looked up by accessor
            // name with no parameters.
            args = new Type[] { };
            method = type.GetMethod("get_mounted", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_mounted_23);
            args = new Type[] { };
            method = type.GetMethod("get_wing", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_wing_24);
            args = new Type[] { };
            method = type.GetMethod("get_totemAnimPlayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_totemAnimPlayer_25);

            args = new Type[] { typeof(System.Int32) };
            // GetAwakeModelPath is static. The Static bit in flag is what lets this lookup find
            // it, and its handler reads no receiver.
            method = type.GetMethod("GetAwakeModelPath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetAwakeModelPath_26);

            args = new Type[] { typeof(global::PelnoTra.RoleSkin) };
            // op_Implicit is the name C# gives a user-defined implicit conversion. Looking it up
            // with RoleSkin as the only parameter picks the conversion whose source is RoleSkin,
            // and op_Implicit_27 performs it as a cast to VisualEquip.
            method = type.GetMethod("op_Implicit", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, op_Implicit_27);
            args = new Type[] { typeof(global::Career) };
            // set_career is the setter of the career property, looked up by accessor name with
            // Career as its single parameter.
            method = type.GetMethod("set_career", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_career_28);
            args = new Type[] { };
            // GetVehicalInfo and DisMount (the next block) are parameterless methods.
            method = type.GetMethod("GetVehicalInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetVehicalInfo_29);
            args = new Type[] { };
            method = type.GetMethod("DisMount", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, DisMount_30);

            args = new Type[] { typeof(System.UInt64) };
            method = type.GetMethod("FindPassenger", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FindPassenger_31);

            // TryGet takes the same single EquipType as Get but gets its own handler.
            args = new Type[] { typeof(global::PelnoTra.RoleSkin.EquipType) };
            method = type.GetMethod("TryGet", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryGet_32);

            // ApplyFrom takes a VisualEquip first and a Boolean second.
            args = new Type[] { typeof(global::PelnoTra.VisualEquip), typeof(System.Boolean) };
            method = type.GetMethod("ApplyFrom", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ApplyFrom_33);

            // m_gender is the only instance field bound here. With this flag, GetField finds it
            // only because it is public and declared on RoleSkin itself.
            field = type.GetField("m_gender", flag);
            // The getter and setter work on boxed objects. The binding registered two lines below
            // lets the interpreter copy the field to and from a stack slot directly.
            app.RegisterCLRFieldGetter(field, get_m_gender_0);
            app.RegisterCLRFieldSetter(field, set_m_gender_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_gender_0, AssignFromStack_m_gender_0);
            // From here on the fields are static delegate hooks. Their handlers ignore the object
            // argument and read or write the one field that every RoleSkin shares.
            field = type.GetField("LoadModelAsyncExFun", flag);
            app.RegisterCLRFieldGetter(field, get_LoadModelAsyncExFun_1);
            app.RegisterCLRFieldSetter(field, set_LoadModelAsyncExFun_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_LoadModelAsyncExFun_1, AssignFromStack_LoadModelAsyncExFun_1);
            // GetField takes only a name, so a field's type is checked only later, when a setter
            // handler casts an incoming value to it.
            field = type.GetField("GetMountResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetMountResourcePathFun_2);
            app.RegisterCLRFieldSetter(field, set_GetMountResourcePathFun_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetMountResourcePathFun_2, AssignFromStack_GetMountResourcePathFun_2);
            field = type.GetField("GetWingResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetWingResourcePathFun_3);
            app.RegisterCLRFieldSetter(field, set_GetWingResourcePathFun_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetWingResourcePathFun_3, AssignFromStack_GetWingResourcePathFun_3);
            field = type.GetField("GetWeaponResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetWeaponResourcePathFun_4);
            app.RegisterCLRFieldSetter(field, set_GetWeaponResourcePathFun_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetWeaponResourcePathFun_4, AssignFromStack_GetWeaponResourcePathFun_4);
            field = type.GetField("GetBodyFashionModelNameFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetBodyFashionModelNameFun_5);
            app.RegisterCLRFieldSetter(field, set_GetBodyFashionModelNameFun_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetBodyFashionModelNameFun_5, AssignFromStack_GetBodyFashionModelNameFun_5);
            field = type.GetField("GetLightBodyResourcePathFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetLightBodyResourcePathFunc_6);
            app.RegisterCLRFieldSetter(field, set_GetLightBodyResourcePathFunc_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetLightBodyResourcePathFunc_6, AssignFromStack_GetLightBodyResourcePathFunc_6);
            field = type.GetField("GetLightFootResourcePathFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetLightFootResourcePathFunc_7);
            app.RegisterCLRFieldSetter(field, set_GetLightFootResourcePathFunc_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetLightFootResourcePathFunc_7, AssignFromStack_GetLightFootResourcePathFunc_7);
            field = type.GetField("GetVFXNameFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetVFXNameFunc_8);
            app.RegisterCLRFieldSetter(field, set_GetVFXNameFunc_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetVFXNameFunc_8, AssignFromStack_GetVFXNameFunc_8);
            field = type.GetField("InitMountVisualInfoFun", flag);
            app.RegisterCLRFieldGetter(field, get_InitMountVisualInfoFun_9);
            app.RegisterCLRFieldSetter(field, set_InitMountVisualInfoFun_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_InitMountVisualInfoFun_9, AssignFromStack_InitMountVisualInfoFun_9);
            field = type.GetField("GetPlayerCodeFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetPlayerCodeFun_10);
            app.RegisterCLRFieldSetter(field, set_GetPlayerCodeFun_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetPlayerCodeFun_10, AssignFromStack_GetPlayerCodeFun_10);
            field = type.GetField("GetNpcResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetNpcResourcePathFun_11);
            app.RegisterCLRFieldSetter(field, set_GetNpcResourcePathFun_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetNpcResourcePathFun_11, AssignFromStack_GetNpcResourcePathFun_11);
            field = type.GetField("GetTalismanResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetTalismanResourcePathFun_12);
            app.RegisterCLRFieldSetter(field, set_GetTalismanResourcePathFun_12);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetTalismanResourcePathFun_12, AssignFromStack_GetTalismanResourcePathFun_12);
            field = type.GetField("GetMonsterResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetMonsterResourcePathFun_13);
            app.RegisterCLRFieldSetter(field, set_GetMonsterResourcePathFun_13);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetMonsterResourcePathFun_13, AssignFromStack_GetMonsterResourcePathFun_13);
            field = type.GetField("GetPetResourcePathFun", flag);
            app.RegisterCLRFieldGetter(field, get_GetPetResourcePathFun_14);
            app.RegisterCLRFieldSetter(field, set_GetPetResourcePathFun_14);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetPetResourcePathFun_14, AssignFromStack_GetPetResourcePathFun_14);
            // MonsterIsFakePlayer is a delegate field like its neighbours. Its setters cast to
            // Func<int, bool>.
            field = type.GetField("MonsterIsFakePlayer", flag);
            app.RegisterCLRFieldGetter(field, get_MonsterIsFakePlayer_15);
            app.RegisterCLRFieldSetter(field, set_MonsterIsFakePlayer_15);
            app.RegisterCLRFieldBinding(field, CopyToStack_MonsterIsFakePlayer_15, AssignFromStack_MonsterIsFakePlayer_15);
            field = type.GetField("GetMonsterRimColor", flag);
            app.RegisterCLRFieldGetter(field, get_GetMonsterRimColor_16);
            app.RegisterCLRFieldSetter(field, set_GetMonsterRimColor_16);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetMonsterRimColor_16, AssignFromStack_GetMonsterRimColor_16);
            field = type.GetField("IsBattleSingleNull", flag);
            app.RegisterCLRFieldGetter(field, get_IsBattleSingleNull_17);
            app.RegisterCLRFieldSetter(field, set_IsBattleSingleNull_17);
            app.RegisterCLRFieldBinding(field, CopyToStack_IsBattleSingleNull_17, AssignFromStack_IsBattleSingleNull_17);
            field = type.GetField("GetBattleSingleValue", flag);
            app.RegisterCLRFieldGetter(field, get_GetBattleSingleValue_18);
            app.RegisterCLRFieldSetter(field, set_GetBattleSingleValue_18);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetBattleSingleValue_18, AssignFromStack_GetBattleSingleValue_18);
            field = type.GetField("GetBattleSingleIntenslevel", flag);
            app.RegisterCLRFieldGetter(field, get_GetBattleSingleIntenslevel_19);
            app.RegisterCLRFieldSetter(field, set_GetBattleSingleIntenslevel_19);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetBattleSingleIntenslevel_19, AssignFromStack_GetBattleSingleIntenslevel_19);
            field = type.GetField("GetBattleSingleCareer", flag);
            app.RegisterCLRFieldGetter(field, get_GetBattleSingleCareer_20);
            app.RegisterCLRFieldSetter(field, set_GetBattleSingleCareer_20);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetBattleSingleCareer_20, AssignFromStack_GetBattleSingleCareer_20);
            field = type.GetField("GetBattleSingleGender", flag);
            app.RegisterCLRFieldGetter(field, get_GetBattleSingleGender_21);
            app.RegisterCLRFieldSetter(field, set_GetBattleSingleGender_21);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetBattleSingleGender_21, AssignFromStack_GetBattleSingleGender_21);
            field = type.GetField("CheckNpcTypeIsBattleSingleModel", flag);
            app.RegisterCLRFieldGetter(field, get_CheckNpcTypeIsBattleSingleModel_22);
            app.RegisterCLRFieldSetter(field, set_CheckNpcTypeIsBattleSingleModel_22);
            app.RegisterCLRFieldBinding(field, CopyToStack_CheckNpcTypeIsBattleSingleModel_22, AssignFromStack_CheckNpcTypeIsBattleSingleModel_22);
            field = type.GetField("GetNpcModelId", flag);
            app.RegisterCLRFieldGetter(field, get_GetNpcModelId_23);
            app.RegisterCLRFieldSetter(field, set_GetNpcModelId_23);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetNpcModelId_23, AssignFromStack_GetNpcModelId_23);
            field = type.GetField("GetExternalActorName", flag);
            app.RegisterCLRFieldGetter(field, get_GetExternalActorName_24);
            app.RegisterCLRFieldSetter(field, set_GetExternalActorName_24);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetExternalActorName_24, AssignFromStack_GetExternalActorName_24);
            // This is the last field registration. The constructor is registered after it.
            field = type.GetField("GetWingScaleByModelCfgIdFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetWingScaleByModelCfgIdFunc_25);
            app.RegisterCLRFieldSetter(field, set_GetWingScaleByModelCfgIdFunc_25);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetWingScaleByModelCfgIdFunc_25, AssignFromStack_GetWingScaleByModelCfgIdFunc_25);

            // The constructor takes Career, IEntitySkinPlugin, UserAssetUsageScopeMask and Gender,
            // in that order. Ctor_0 expects exactly this layout on the stack.
            args = new Type[] { typeof(global::Career), typeof(PelroTo.IEntitySkinPlugin), typeof(global::UserAssetUsageScopeMask), typeof(Gender) };
            method = type.GetConstructor(flag, null, args, null);
            // The constructor goes through the same redirection call as ordinary methods. Its
            // handler builds the object itself and pushes it as the result.
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }


        /// <summary>
        /// On entry there are two slots: the receiver at __esp - 2 and the EquipType argument at
        /// __esp - 1. On exit the result sits where the receiver was and the returned pointer is
        /// one above it. The call consumes two slots and leaves one.
        /// </summary>
        static unsafe StackObject* Get_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // StackObject.ToObject uses the domain to resolve slots that hold script objects or
            // references into __mStack.
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret is the lowest slot the call used. Writing the result there replaces the
            // receiver, which is what pops the arguments.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Arguments are read from the top down, last parameter first, so the receiver is
            // always read last.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An enum is held on the stack in the interpreter's own form. CheckCLRTypes with
            // IsEnum and IsValueType turns that into an EquipType before the cast.
            global::PelnoTra.RoleSkin.EquipType @t = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // Each object slot is freed once its value has been read. __ret overlaps the receiver
            // slot, so the receiver slot must be freed before the result is written there.
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The receiver uses TypeFlags.Default, a plain cast. If the slot holds null, the call
            // a few lines down throws NullReferenceException.
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Get(@t);

            // PushObject stores the result in __ret and returns the slot above it, which becomes
            // the caller's new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same two-slot layout as Get_0, but the Int32 result is written in place instead of being
        /// pushed as an object.
        /// </summary>
        static unsafe StackObject* GetFashionId_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin.EquipType @equipSlot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetFashionId(@equipSlot);

            // An int result is stored inline: ObjectType marks the slot as Integer and Value holds
            // the number, so nothing is added to __mStack. For example, a fashion id of 1203
            // leaves Value = 1203, and returning __ret + 1 leaves exactly one slot.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// There are three slots: the receiver at __esp - 3, slot at __esp - 2 and isShow at __esp
        /// - 1. __ret is the receiver slot.
        /// </summary>
        static unsafe StackObject* SetFashionShow_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A Boolean sits inline in Value, so it is neither converted nor freed. Only exactly 1
            // reads as true: a Value of 2 reads as false.
            System.Boolean @isShow = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetFashionShow(@slot, @isShow);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are four slots: the receiver at __esp - 4, slot at __esp - 3, modelConfigId at
        /// __esp - 2 and the callback at __esp - 1. The single result ends up at __esp - 4.
        /// </summary>
        static unsafe StackObject* EquipWithType_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // IsDelegate asks CheckCLRTypes to turn whatever the slot holds, such as a delegate
            // created in script code, into the CLR Action type the method expects.
            System.Action<PelroTo.EntitySkin, PelroTo.EntitySkin.EquipInfo> @op = (System.Action<PelroTo.EntitySkin, PelroTo.EntitySkin.EquipInfo>)typeof(System.Action<PelroTo.EntitySkin, PelroTo.EntitySkin.EquipInfo>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // Like the Booleans, an Int32 sits inline in Value, so it is read directly and not
            // freed.
            System.Int32 @modelConfigId = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // The arguments go back in declared order (slot, modelConfigId, op), although they
            // were read in reverse.
            var result_of_this_method = instance_of_this_method.EquipWithType(@slot, @modelConfigId, @op);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// The only slot is the receiver at __esp - 1, so __ret is that same slot and the property
        /// value replaces the receiver on the stack.
        /// </summary>
        static unsafe StackObject* get_mountAnimPlayer_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Reading mountAnimPlayer runs RoleSkin's property getter on the real instance.
            var result_of_this_method = instance_of_this_method.mountAnimPlayer;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// There are two slots: the receiver, then level. SetEnhanceLevel's Boolean result comes
        /// back as Integer 1 or 0 in the receiver's slot.
        /// </summary>
        static unsafe StackObject* SetEnhanceLevel_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // level is taken straight from Value, so any Int32, negatives included, reaches
            // SetEnhanceLevel unchanged.
            System.Int32 @level = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetEnhanceLevel(@level);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are three slots. fashionId on top is read first, then slot, then the receiver at
        /// __esp - 3.
        /// </summary>
        static unsafe StackObject* SetFashionId_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @fashionId = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // The arguments go back in declared order (slot, fashionId), although they were read
            // in reverse.
            var result_of_this_method = instance_of_this_method.SetFashionId(@slot, @fashionId);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are three slots: the receiver, animName and loop. loop, on top, is read first.
        /// </summary>
        static unsafe StackObject* PlayAnimation_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean @loop = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // A string uses TypeFlags.Default, a plain cast of the object held in the slot, and
            // the slot is freed after reading like any other object slot.
            System.String @animName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.PlayAnimation(@animName, @loop);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There is one slot, the receiver. The Gender result is pushed as an object through
        /// PushObject rather than written inline as the int-returning handlers do.
        /// </summary>
        static unsafe StackObject* get_gender_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.gender;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// There are two slots, the receiver and gender. SetGender returns nothing, so the handler
        /// writes no result.
        /// </summary>
        static unsafe StackObject* SetGender_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetGender(@gender);

            // Returning __ret, the old receiver slot, without writing to it drops both slots: the
            // caller's stack shrinks by two and gains nothing.
            return __ret;
        }

        /// <summary>
        /// There is one slot. As in get_gender_8, the enum result goes back through PushObject.
        /// </summary>
        static unsafe StackObject* get_career_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.career;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Mirrors SetGender_9: two slots come in and none are left.
        /// </summary>
        static unsafe StackObject* SetCareer_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // SetCareer is a method call. It is distinct from assigning the career property, which
            // set_career_28 handles.
            instance_of_this_method.SetCareer(@career);

            return __ret;
        }

        /// <summary>
        /// A getter that takes only the receiver. The value replaces the receiver in its slot.
        /// </summary>
        static unsafe StackObject* get_wingAnimPlayer_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.wingAnimPlayer;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// There are two slots, the receiver and modelCfgId. The int is read inline and the Boolean
        /// result comes back as 1 or 0.
        /// </summary>
        static unsafe StackObject* Mount_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @modelCfgId = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Mount(@modelCfgId);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are two slots. The EquipType on top is converted and freed before the receiver is
        /// read.
        /// </summary>
        static unsafe StackObject* UnEquip_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.UnEquip(@slot);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// The parameter is named r in RoleSkin. It is an Int32 read inline and passed on
        /// unchanged.
        /// </summary>
        static unsafe StackObject* AwakenEnable_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @r = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.AwakenEnable(@r);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are three slots: the receiver, type and hide. hide uses the same reading as the
        /// other Boolean arguments: only exactly 1 is true.
        /// </summary>
        static unsafe StackObject* HideEquip_16(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean @hide = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin.EquipType @type = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.HideEquip(@type, @hide);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are two slots. usage is the EquipTool.Usage enum and is converted with the enum
        /// flags before the call.
        /// </summary>
        static unsafe StackObject* MakeSuitForUsage_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.EquipTool.Usage @usage = (global::PelnoTra.EquipTool.Usage)typeof(global::PelnoTra.EquipTool.Usage).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.MakeSuitForUsage(@usage);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are four slots: the receiver at __esp - 4, modelConfigId at __esp - 3, slot at
        /// __esp - 2 and property at __esp - 1.
        /// </summary>
        static unsafe StackObject* Equip_18(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // EquipExtraData uses TypeFlags.Default, a plain cast with no enum or delegate
            // conversion.
            global::PelnoTra.RoleSkin.EquipExtraData @property = (global::PelnoTra.RoleSkin.EquipExtraData)typeof(global::PelnoTra.RoleSkin.EquipExtraData).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // modelConfigId lies between two object slots but is inline, so it is the one argument
            // here that is not freed.
            System.Int32 @modelConfigId = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Back in declaration order (int, EquipType, EquipExtraData), matching the type array
            // used to find Equip.
            var result_of_this_method = instance_of_this_method.Equip(@modelConfigId, @slot, @property);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Same layout and result encoding as Mount_13: the receiver, then an inline Int32.
        /// </summary>
        static unsafe StackObject* Polymorph_19(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @modelCfgId = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Polymorph(@modelCfgId);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are no arguments, so __ret and the receiver are the same slot at __esp - 1, and
        /// the Boolean result replaces the receiver.
        /// </summary>
        static unsafe StackObject* DisPolymorph_20(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.DisPolymorph();

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Same one-slot shape as DisPolymorph_20.
        /// </summary>
        static unsafe StackObject* AwakenDisable_21(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.AwakenDisable();

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are two slots, the receiver and slot. The Boolean answer replaces the receiver.
        /// </summary>
        static unsafe StackObject* IsDirty_22(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin.EquipType @slot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.IsDirty(@slot);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// The property value is a Boolean, so it is written inline as 1 or 0 rather than pushed as
        /// an object.
        /// </summary>
        static unsafe StackObject* get_mounted_23(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.mounted;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// A getter that takes only the receiver. The wing value goes back through PushObject.
        /// </summary>
        static unsafe StackObject* get_wing_24(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.wing;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same shape as get_wing_24.
        /// </summary>
        static unsafe StackObject* get_totemAnimPlayer_25(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.totemAnimPlayer;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A static method: the single slot at __esp - 1 is the argument, not a receiver. __ret
        /// points at it, and the result overwrites the argument.
        /// </summary>
        static unsafe StackObject* GetAwakeModelPath_26(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The Int32 is read inline and never freed, which is why this handler makes no Free
            // call.
            System.Int32 @r = ptr_of_this_method->Value;


            // Called on the type itself, so no RoleSkin instance is read or needed.
            var result_of_this_method = global::PelnoTra.RoleSkin.GetAwakeModelPath(@r);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A static conversion with one argument, the source RoleSkin at __esp - 1. The converted
        /// value takes its place.
        /// </summary>
        static unsafe StackObject* op_Implicit_27(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin from = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // The cast runs RoleSkin's user-defined implicit conversion to VisualEquip. What
            // happens for a null source is decided by that conversion, not here.
            var result_of_this_method = (global::PelnoTra.VisualEquip)from;

            // The VisualEquip result goes back through PushObject like any other non-primitive
            // result.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A property setter with two slots, the receiver and the value. Nothing is left on the
        /// stack afterwards.
        /// </summary>
        static unsafe StackObject* set_career_28(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Career @value = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Assigning the property runs RoleSkin's set_career accessor, not a direct field
            // write.
            instance_of_this_method.career = value;

            return __ret;
        }

        /// <summary>
        /// Takes only the receiver. The GetVehicalInfo result replaces the receiver via PushObject.
        /// </summary>
        static unsafe StackObject* GetVehicalInfo_29(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetVehicalInfo();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// There is one slot. The Boolean result is written inline as 1 or 0.
        /// </summary>
        static unsafe StackObject* DisMount_30(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.DisMount();

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// There are two slots, the receiver and eqSlot. Unlike the Boolean handlers, this one
        /// pushes the TryGet result as an object.
        /// </summary>
        static unsafe StackObject* TryGet_32(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.RoleSkin.EquipType @eqSlot = (global::PelnoTra.RoleSkin.EquipType)typeof(global::PelnoTra.RoleSkin.EquipType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.TryGet(@eqSlot);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// There are three slots: the receiver, visualEquip and resetEquip. The method returns
        /// nothing, so all three are dropped.
        /// </summary>
        static unsafe StackObject* ApplyFrom_33(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // resetEquip is true only when Value is exactly 1.
            System.Boolean @resetEquip = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // VisualEquip is converted with IsValueType alone, without the enum flag used for
            // EquipType.
            global::PelnoTra.VisualEquip visualEquip = (global::PelnoTra.VisualEquip)typeof(global::PelnoTra.VisualEquip).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ApplyFrom(visualEquip, @resetEquip);

            // Returning __ret without writing to it removes all three slots.
            return __ret;
        }


        /// <summary>
        /// A reflection-style getter: o holds the RoleSkin instance and the Gender value comes back
        /// boxed. If o is not a RoleSkin, the cast throws InvalidCastException.
        /// </summary>
        static object get_m_gender_0(ref object o)
        {
            return ((global::PelnoTra.RoleSkin)o).m_gender;
        }

        /// <summary>
        /// Copies m_gender into the slot __ret and returns the slot above it, so reading the field
        /// grows the caller's stack by one.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_gender_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin)o).m_gender;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The setter counterpart. v must unbox to Gender: a null v throws NullReferenceException
        /// on the unboxing cast, and a value of an unrelated type throws InvalidCastException.
        /// </summary>
        static void set_m_gender_0(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin)o).m_gender = (global::Gender)v;
        }
        /// <summary>
        /// Converts the enum in ptr_of_this_method with the same flags the method handlers use for
        /// enums and writes it to the field. It returns ptr_of_this_method unchanged rather than a
        /// moved pointer, and does not free the slot.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_gender_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::Gender @m_gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((global::PelnoTra.RoleSkin)o).m_gender = @m_gender;
            return ptr_of_this_method;
        }

        /// <summary>
        /// A static field, so o is ignored. The value returned is the one hook shared by every
        /// RoleSkin.
        /// </summary>
        static object get_LoadModelAsyncExFun_1(ref object o)
        {
            return global::PelnoTra.RoleSkin.LoadModelAsyncExFun;
        }

        /// <summary>
        /// Pushes the current delegate into __ret through PushObject and returns the slot above it.
        /// </summary>
        static unsafe StackObject* CopyToStack_LoadModelAsyncExFun_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.LoadModelAsyncExFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Replaces the hook for every RoleSkin at once. The cast demands exactly this
        /// SystemEX.Func type; a null v passes the cast and clears the field.
        /// </summary>
        static void set_LoadModelAsyncExFun_1(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.LoadModelAsyncExFun = (SystemEX.Func<System.String, System.Action<UnityEngine.Transform>, global::PelroTo.ModelLODLevel, global::SolriTra.AssetLoadOption, global::UserAssetUsageScopeMask, global::PelroTo.ResHolder>)v;
        }
        static unsafe StackObject* AssignFromStack_LoadModelAsyncExFun_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Unlike the setter above, this path first runs CheckCLRTypes with IsDelegate, so a
            // delegate held by the interpreter is converted before the cast.
            global::PelnoTra.RoleSkin.LoadModelAsyncExFun = (SystemEX.Func<System.String, System.Action<UnityEngine.Transform>, global::PelroTo.ModelLODLevel, global::SolriTra.AssetLoadOption, global::UserAssetUsageScopeMask, global::PelroTo.ResHolder>)typeof(SystemEX.Func<System.String, System.Action<UnityEngine.Transform>, global::PelroTo.ModelLODLevel, global::SolriTra.AssetLoadOption, global::UserAssetUsageScopeMask, global::PelroTo.ResHolder>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for the static hook that takes an Int32 and returns a string. o is not used.
        /// </summary>
        static object get_GetMountResourcePathFun_2(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetMountResourcePathFun;
        }

        /// <summary>
        /// Pushes the shared hook as an object, whatever it currently holds.
        /// </summary>
        static unsafe StackObject* CopyToStack_GetMountResourcePathFun_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetMountResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The assigned delegate must be exactly Func&lt;int, string&gt;. A delegate of another
        /// type with the same shape fails the cast with InvalidCastException.
        /// </summary>
        static void set_GetMountResourcePathFun_2(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetMountResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetMountResourcePathFun_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Converted with IsDelegate first and then cast, so interpreter-side delegates are
            // adapted before the assignment.
            global::PelnoTra.RoleSkin.GetMountResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetWingResourcePathFun_3(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetWingResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetWingResourcePathFun_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetWingResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same shape as the mount hook: one Int32 in, a string out.
        /// </summary>
        static void set_GetWingResourcePathFun_3(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetWingResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetWingResourcePathFun_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetWingResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetWeaponResourcePathFun_4(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetWeaponResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetWeaponResourcePathFun_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetWeaponResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// This hook takes two Int32 values and returns a string, so the cast is to Func&lt;int,
        /// int, string&gt;.
        /// </summary>
        static void set_GetWeaponResourcePathFun_4(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetWeaponResourcePathFun = (System.Func<System.Int32, System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetWeaponResourcePathFun_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetWeaponResourcePathFun = (System.Func<System.Int32, System.Int32, System.String>)typeof(System.Func<System.Int32, System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetBodyFashionModelNameFun_5(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetBodyFashionModelNameFun;
        }

        static unsafe StackObject* CopyToStack_GetBodyFashionModelNameFun_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetBodyFashionModelNameFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Takes four inputs (Int32, Int32, FashionType, Int32) and returns a string. All five type
        /// arguments must match for the cast to succeed.
        /// </summary>
        static void set_GetBodyFashionModelNameFun_5(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetBodyFashionModelNameFun = (System.Func<System.Int32, System.Int32, global::PelnoTra.FashionType, System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetBodyFashionModelNameFun_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetBodyFashionModelNameFun = (System.Func<System.Int32, System.Int32, global::PelnoTra.FashionType, System.Int32, System.String>)typeof(System.Func<System.Int32, System.Int32, global::PelnoTra.FashionType, System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetLightBodyResourcePathFunc_6(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetLightBodyResourcePathFunc;
        }

        static unsafe StackObject* CopyToStack_GetLightBodyResourcePathFunc_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetLightBodyResourcePathFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Func&lt;int, string&gt; again. Because the field is static, setting it affects every
        /// RoleSkin.
        /// </summary>
        static void set_GetLightBodyResourcePathFunc_6(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetLightBodyResourcePathFunc = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetLightBodyResourcePathFunc_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetLightBodyResourcePathFunc = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetLightFootResourcePathFunc_7(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetLightFootResourcePathFunc;
        }

        static unsafe StackObject* CopyToStack_GetLightFootResourcePathFunc_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetLightFootResourcePathFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same delegate shape as the light-body hook.
        /// </summary>
        static void set_GetLightFootResourcePathFunc_7(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetLightFootResourcePathFunc = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetLightFootResourcePathFunc_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetLightFootResourcePathFunc = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetVFXNameFunc_8(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetVFXNameFunc;
        }

        static unsafe StackObject* CopyToStack_GetVFXNameFunc_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetVFXNameFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Takes an Int32 and an EquipType and returns a string.
        /// </summary>
        static void set_GetVFXNameFunc_8(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetVFXNameFunc = (System.Func<System.Int32, global::PelnoTra.RoleSkin.EquipType, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetVFXNameFunc_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetVFXNameFunc = (System.Func<System.Int32, global::PelnoTra.RoleSkin.EquipType, System.String>)typeof(System.Func<System.Int32, global::PelnoTra.RoleSkin.EquipType, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_InitMountVisualInfoFun_9(ref object o)
        {
            return global::PelnoTra.RoleSkin.InitMountVisualInfoFun;
        }

        static unsafe StackObject* CopyToStack_InitMountVisualInfoFun_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.InitMountVisualInfoFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Takes a MountVisualInfo and an Int32 and returns a MountVisualInfo.
        /// </summary>
        static void set_InitMountVisualInfoFun_9(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.InitMountVisualInfoFun = (System.Func<global::PelnoTra.RoleSkin.MountVisualInfo, System.Int32, global::PelnoTra.RoleSkin.MountVisualInfo>)v;
        }
        static unsafe StackObject* AssignFromStack_InitMountVisualInfoFun_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.InitMountVisualInfoFun = (System.Func<global::PelnoTra.RoleSkin.MountVisualInfo, System.Int32, global::PelnoTra.RoleSkin.MountVisualInfo>)typeof(System.Func<global::PelnoTra.RoleSkin.MountVisualInfo, System.Int32, global::PelnoTra.RoleSkin.MountVisualInfo>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetPlayerCodeFun_10(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetPlayerCodeFun;
        }

        static unsafe StackObject* CopyToStack_GetPlayerCodeFun_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetPlayerCodeFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A parameterless Func returning UInt64.
        /// </summary>
        static void set_GetPlayerCodeFun_10(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetPlayerCodeFun = (System.Func<System.UInt64>)v;
        }
        static unsafe StackObject* AssignFromStack_GetPlayerCodeFun_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetPlayerCodeFun = (System.Func<System.UInt64>)typeof(System.Func<System.UInt64>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetNpcResourcePathFun_11(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetNpcResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetNpcResourcePathFun_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetNpcResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a string out.
        /// </summary>
        static void set_GetNpcResourcePathFun_11(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetNpcResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetNpcResourcePathFun_11(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetNpcResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetTalismanResourcePathFun_12(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetTalismanResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetTalismanResourcePathFun_12(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetTalismanResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a string out.
        /// </summary>
        static void set_GetTalismanResourcePathFun_12(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetTalismanResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetTalismanResourcePathFun_12(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetTalismanResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetMonsterResourcePathFun_13(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetMonsterResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetMonsterResourcePathFun_13(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetMonsterResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a string out.
        /// </summary>
        static void set_GetMonsterResourcePathFun_13(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetMonsterResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetMonsterResourcePathFun_13(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetMonsterResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetPetResourcePathFun_14(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetPetResourcePathFun;
        }

        static unsafe StackObject* CopyToStack_GetPetResourcePathFun_14(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetPetResourcePathFun;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a string out.
        /// </summary>
        static void set_GetPetResourcePathFun_14(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetPetResourcePathFun = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetPetResourcePathFun_14(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetPetResourcePathFun = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_MonsterIsFakePlayer_15(ref object o)
        {
            return global::PelnoTra.RoleSkin.MonsterIsFakePlayer;
        }

        static unsafe StackObject* CopyToStack_MonsterIsFakePlayer_15(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.MonsterIsFakePlayer;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// This hook returns Boolean rather than string: Func&lt;int, bool&gt;.
        /// </summary>
        static void set_MonsterIsFakePlayer_15(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.MonsterIsFakePlayer = (System.Func<System.Int32, System.Boolean>)v;
        }
        static unsafe StackObject* AssignFromStack_MonsterIsFakePlayer_15(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.MonsterIsFakePlayer = (System.Func<System.Int32, System.Boolean>)typeof(System.Func<System.Int32, System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetMonsterRimColor_16(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetMonsterRimColor;
        }

        static unsafe StackObject* CopyToStack_GetMonsterRimColor_16(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetMonsterRimColor;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Although the name ends in Color, the hook's type is Func&lt;int, string&gt;, so it
        /// returns a string.
        /// </summary>
        static void set_GetMonsterRimColor_16(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetMonsterRimColor = (System.Func<System.Int32, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetMonsterRimColor_16(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetMonsterRimColor = (System.Func<System.Int32, System.String>)typeof(System.Func<System.Int32, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_IsBattleSingleNull_17(ref object o)
        {
            return global::PelnoTra.RoleSkin.IsBattleSingleNull;
        }

        static unsafe StackObject* CopyToStack_IsBattleSingleNull_17(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.IsBattleSingleNull;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Func&lt;int, bool&gt;, the same type as MonsterIsFakePlayer.
        /// </summary>
        static void set_IsBattleSingleNull_17(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.IsBattleSingleNull = (System.Func<System.Int32, System.Boolean>)v;
        }
        static unsafe StackObject* AssignFromStack_IsBattleSingleNull_17(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.IsBattleSingleNull = (System.Func<System.Int32, System.Boolean>)typeof(System.Func<System.Int32, System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetBattleSingleValue_18(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetBattleSingleValue;
        }

        static unsafe StackObject* CopyToStack_GetBattleSingleValue_18(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetBattleSingleValue;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Takes an EquipType and an Int32 and returns an Int32.
        /// </summary>
        static void set_GetBattleSingleValue_18(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleValue = (System.Func<global::PelnoTra.RoleSkin.EquipType, System.Int32, System.Int32>)v;
        }
        static unsafe StackObject* AssignFromStack_GetBattleSingleValue_18(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleValue = (System.Func<global::PelnoTra.RoleSkin.EquipType, System.Int32, System.Int32>)typeof(System.Func<global::PelnoTra.RoleSkin.EquipType, System.Int32, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetBattleSingleIntenslevel_19(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetBattleSingleIntenslevel;
        }

        static unsafe StackObject* CopyToStack_GetBattleSingleIntenslevel_19(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetBattleSingleIntenslevel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Func&lt;int, int&gt;.
        /// </summary>
        static void set_GetBattleSingleIntenslevel_19(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleIntenslevel = (System.Func<System.Int32, System.Int32>)v;
        }
        static unsafe StackObject* AssignFromStack_GetBattleSingleIntenslevel_19(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleIntenslevel = (System.Func<System.Int32, System.Int32>)typeof(System.Func<System.Int32, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetBattleSingleCareer_20(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetBattleSingleCareer;
        }

        static unsafe StackObject* CopyToStack_GetBattleSingleCareer_20(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetBattleSingleCareer;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a Career out.
        /// </summary>
        static void set_GetBattleSingleCareer_20(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleCareer = (System.Func<System.Int32, global::Career>)v;
        }
        static unsafe StackObject* AssignFromStack_GetBattleSingleCareer_20(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleCareer = (System.Func<System.Int32, global::Career>)typeof(System.Func<System.Int32, global::Career>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetBattleSingleGender_21(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetBattleSingleGender;
        }

        static unsafe StackObject* CopyToStack_GetBattleSingleGender_21(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetBattleSingleGender;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// One Int32 in, a Gender out.
        /// </summary>
        static void set_GetBattleSingleGender_21(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleGender = (System.Func<System.Int32, global::Gender>)v;
        }
        static unsafe StackObject* AssignFromStack_GetBattleSingleGender_21(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetBattleSingleGender = (System.Func<System.Int32, global::Gender>)typeof(System.Func<System.Int32, global::Gender>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_CheckNpcTypeIsBattleSingleModel_22(ref object o)
        {
            return global::PelnoTra.RoleSkin.CheckNpcTypeIsBattleSingleModel;
        }

        static unsafe StackObject* CopyToStack_CheckNpcTypeIsBattleSingleModel_22(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.CheckNpcTypeIsBattleSingleModel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Func&lt;int, bool&gt;.
        /// </summary>
        static void set_CheckNpcTypeIsBattleSingleModel_22(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.CheckNpcTypeIsBattleSingleModel = (System.Func<System.Int32, System.Boolean>)v;
        }
        static unsafe StackObject* AssignFromStack_CheckNpcTypeIsBattleSingleModel_22(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.CheckNpcTypeIsBattleSingleModel = (System.Func<System.Int32, System.Boolean>)typeof(System.Func<System.Int32, System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetNpcModelId_23(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetNpcModelId;
        }

        static unsafe StackObject* CopyToStack_GetNpcModelId_23(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetNpcModelId;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Func&lt;int, int&gt;.
        /// </summary>
        static void set_GetNpcModelId_23(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetNpcModelId = (System.Func<System.Int32, System.Int32>)v;
        }
        static unsafe StackObject* AssignFromStack_GetNpcModelId_23(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetNpcModelId = (System.Func<System.Int32, System.Int32>)typeof(System.Func<System.Int32, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetExternalActorName_24(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetExternalActorName;
        }

        static unsafe StackObject* CopyToStack_GetExternalActorName_24(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetExternalActorName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Keyed by an EquipInfoData from PelroTo.EntitySkin rather than an id.
        /// </summary>
        static void set_GetExternalActorName_24(ref object o, object v)
        {
            global::PelnoTra.RoleSkin.GetExternalActorName = (System.Func<PelroTo.EntitySkin.EquipInfoData, System.String>)v;
        }
        static unsafe StackObject* AssignFromStack_GetExternalActorName_24(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The value is run through CheckCLRTypes with IsDelegate and then cast to
            // Func<EntitySkin.EquipInfoData, string>. The returned pointer is the slot that was
            // passed in.
            global::PelnoTra.RoleSkin.GetExternalActorName = (System.Func<PelroTo.EntitySkin.EquipInfoData, System.String>)typeof(System.Func<PelroTo.EntitySkin.EquipInfoData, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_GetWingScaleByModelCfgIdFunc_25(ref object o)
        {
            return global::PelnoTra.RoleSkin.GetWingScaleByModelCfgIdFunc;
        }

        static unsafe StackObject* CopyToStack_GetWingScaleByModelCfgIdFunc_25(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.RoleSkin.GetWingScaleByModelCfgIdFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_GetWingScaleByModelCfgIdFunc_25(ref object o, object v)
        {
            // One Int32 in, a Single out. This is the only hook here that returns a floating-point
            // value.
            global::PelnoTra.RoleSkin.GetWingScaleByModelCfgIdFunc = (System.Func<System.Int32, System.Single>)v;
        }
        static unsafe StackObject* AssignFromStack_GetWingScaleByModelCfgIdFunc_25(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::PelnoTra.RoleSkin.GetWingScaleByModelCfgIdFunc = (System.Func<System.Int32, System.Single>)typeof(System.Func<System.Int32, System.Single>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }



        /// <summary>
        /// Nothing is on the stack for the new object, only the four arguments. __ret = __esp - 4
        /// is the Career slot, and the new RoleSkin is pushed there, leaving one slot.
        /// </summary>
        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Read from the top: gender, then the mask, then the plugin, then career at the
            // bottom.
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // UserAssetUsageScopeMask is converted as an enum, like Gender and Career.
            global::UserAssetUsageScopeMask @userAssetUsageScopeMask = (global::UserAssetUsageScopeMask)typeof(global::UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The plugin is an interface reference and uses TypeFlags.Default, a plain cast.
            PelroTo.IEntitySkinPlugin @plugin = (PelroTo.IEntitySkinPlugin)typeof(PelroTo.IEntitySkinPlugin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // The arguments go back in declaration order to match the type array GetConstructor
            // was given.
            var result_of_this_method = new global::PelnoTra.RoleSkin(@career, @plugin, @userAssetUsageScopeMask, @gender);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
