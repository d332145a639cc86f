/*
 * Each Execute call checks two Unity buttons for release, packs the results into a fresh
 * InputEditingData and sends it to every registered EditingInputComponent.
 */
using System;
using Framework.ES;

sealed class EditingInputPlugin : IComponent, IInputPlugin
{
   /// <summary>
   /// Starts as a no-op delegate, so Execute can call it without a null check even when no
   /// component is registered.
   /// </summary>
   Action<InputEditingData> onInput          = _ => { };

   public void RegisterComponent(IInputComponent component)
   {
      if (component is EditingInputComponent)
         onInput += (component as EditingInputComponent).HandleEditingInput;
   }
   public void UnregisterComponent(IInputComponent component)
   {
      if (component is EditingInputComponent)
         onInput -= (component as EditingInputComponent).HandleEditingInput;
   }

   public void Execute()
   {
      var inputEditingData = new InputEditingData ();

      if (UnityEngine.Input.GetButtonUp(StringDecoder.GetString(-62499546)))
         inputEditingData.Set(EditingInputAxis.ROTATE_CUBE, 1);

      if (UnityEngine.Input.GetButtonUp(StringDecoder.GetString(-62495729)))
         inputEditingData.Set(EditingInputAxis.QUIT, 1);

      onInput(inputEditingData);
   }
}
