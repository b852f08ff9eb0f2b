/*
 * Extension method that switches the shifting behaviour of a BottomNavigationView. It takes the
 * view's first child as a BottomNavigationMenuView and writes its private mShiftingMode field
 * through Java reflection. It then sets each item's shifting mode and refreshes the menu view.
 * Every exception is caught and dropped, so a failure is never reported to the caller.
 */
using System;
using Android.Support.Design.Widget;
using Android.Support.Design.Internal;
using Android.Views;
using Android.Util;
using Android.Support.V4.Widget;
using Android.Widget;
using Android.Content;

namespace DrateRix.Activities.MainActivity
{
    public static class BottomNavigationViewHelper
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                 // If the first child is not a BottomNavigationMenuView, the as-cast yields null
                 // and the method returns with nothing changed.
                 var menuView =bottomNavigationView .GetChildAt(0) as BottomNavigationMenuView;

                if (menuView == null)
                {
                    return;
                }

                var field = menuView.Class.GetDeclaredField("mShiftingMode");
                field.Accessible = true;
                field.SetBoolean(menuView, enableShiftMode);
                field.Accessible = false;
                field.Dispose();

                for (int i = 0; i < menuView.ChildCount; i++)
                {
                    var item = menuView.GetChildAt(i) as BottomNavigationItemView;
                    if (item != null)
                    {
                        item.SetShiftingMode(enableItemShiftMode);
                        item.SetChecked(item.ItemData.IsChecked);
                    }
                }
                menuView.UpdateMenuView();
            }
            catch (System.Exception)
            {
            }
        }
    }

}
