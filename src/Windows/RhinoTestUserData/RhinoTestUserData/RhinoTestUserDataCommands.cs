/*
 * Two Rhino commands share a point stored on an object's geometry under the user-dictionary key
 * "TestUserData.BBoxCenter". UDSetUserData writes the center of the selected object's bounding box
 * under that key. UDGetUserData reads the point back and shows its coordinates. The key string is
 * the only link between the two commands, so the set command must run on an object before the get
 * command finds any data there.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;

namespace RhinoTestUserData
{
  [System.Runtime.InteropServices.Guid("9EC4E9FA-102B-422C-9728-07A9536F1CDB")]
  public class UDGetUserDataCmd : Command
  {
    public static UDGetUserDataCmd Instance { get; protected set; }

    public override string EnglishName
    {
      get { return "UDGetUserData"; }
    }

    public UDGetUserDataCmd()
    {
      Instance = this;
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      var go = new GetObject();
      go.SetCommandPrompt("Select an object to get user data from");
      if (go.Get() != GetResult.Object)
        return Result.Cancel;

      var objRef = go.Object(0);
      var obj = objRef.Object();

      // Objects with no entry at all get this warning. Entries that exist but cannot be read as a
      // point are handled separately below.
      if (!obj.Geometry.UserDictionary.ContainsKey("TestUserData.BBoxCenter"))
      {
        Dialogs.ShowMessage("Object contains no user data!", "Test User Data", ShowMessageButton.OK, ShowMessageIcon.Warning);
        return Result.Failure;
      }

      // Passing Point3d.Unset as the default lets the check that follows tell an unreadable entry
      // apart from a real point.
      Point3d point = obj.Geometry.UserDictionary.GetPoint3d("TestUserData.BBoxCenter", Point3d.Unset);
      if (point != Point3d.Unset)
      {
        // The 00.00 format pads to two integer digits and rounds to two decimals, so 3.456
        // displays as 03.46.
        string text = string.Format("Object point coordinates:\nX: {0:00.00}\nY: {1:00.00}\nZ: {2:00.00}", point.X, point.Y, point.Z);
        Dialogs.ShowMessage(text, "Test User Data", ShowMessageButton.OK, ShowMessageIcon.Information);
        return Result.Success;
      }

      Dialogs.ShowMessage("Object contains no valid point coordinates!", "Test User Data", ShowMessageButton.OK, ShowMessageIcon.Warning);
      return Result.Failure;
    }
  }

  [System.Runtime.InteropServices.Guid("640B3D19-2447-4236-846E-3E1BA99874D3")]
  public class UDSetUserDataCmd : Command
  {
    public static UDSetUserDataCmd Instance { get; protected set; }

    public override string EnglishName
    {
      get { return "UDSetUserData"; }
    }

    public UDSetUserDataCmd()
    {
      Instance = this;
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      var go = new GetObject();
      go.SetCommandPrompt("Select an object to set user data to");
      if (go.Get() != GetResult.Object)
        return Result.Cancel;

      var objRef = go.Object(0);
      var obj = objRef.Object();

      // Passing true requests an accurate box. Center is the midpoint of its corners, so a box
      // from (0,0,0) to (2,4,6) gives (1,2,3).
      BoundingBox bbox = obj.Geometry.GetBoundingBox(true);
      // Set replaces any earlier value under the key, so running the command again stores the new
      // center.
      obj.Geometry.UserDictionary.Set("TestUserData.BBoxCenter", bbox.Center);
      obj.CommitChanges();

      return Result.Success;
    }
  }
}
