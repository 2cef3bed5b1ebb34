/*
 * Defines two enums. PictureMode is marked Flags with Camera as 0 and Library as 1; CaptureMode
 * chooses single (0) or multiple (1) captures.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Translations;
using Xamarin.Essentials;
using Android.Hardware.Camera2;
using Android.Views.InputMethods;
using AndroidX.Core.Content;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
	[Flags]
	public enum PictureMode
	{
		Camera = 0,
		Library = 1
	}

	public enum CaptureMode
	{
		Single = 0,
		Multiple = 1
	}
}
