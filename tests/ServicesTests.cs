using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    // The host's UI: a screen-space canvas holding one raycast image of 100x100 pixels centred at (100, 100).
    static void PlaceCanvasImage()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject image = new GameObject("Image");
        image.AddComponent<RectTransform>();
        image.AddComponent<Image>();
        image.transform.SetParent(canvas.transform);
        image.transform.position = new Vector3(100f, 100f, 0f);
    }

    [Fact]
    public void PointerDrivesTheGestureSignals()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        PlaceCanvasImage();
        var events = new List<string>();
        Action<DragGesture> onDrag = g => events.Add("drag " + g.Phase + " " + g.DeltaMove.x);
        Action<SwipeGesture> onSwipe = g => events.Add("swipe " + g.Direction);
        Action<PinchGesture> onPinch = g => events.Add("pinch " + g.Phase + " " + g.Delta);
        Action<FingerDownEvent> onDown = e => events.Add("down " + mainCtrl.IsUITouched);
        Action<FingerUpEvent> onUp = e => events.Add("up");
        TallenorSignals.DragGestureSignal.AddListener(onDrag);
        TallenorSignals.SwipeGestureSignal.AddListener(onSwipe);
        TallenorSignals.PinchGestureSignal.AddListener(onPinch);
        TallenorSignals.DownEventSignal.AddListener(onDown);
        TallenorSignals.UpEventSignal.AddListener(onUp);
        try
        {
            // a slow drag that starts on the UI, then a fast move up away from it, then a wheel turn
            foreach (var (x, y, down) in new[] { (100, 100, true), (110, 100, true), (130, 100, true), (130, 100, false),
                (500, 100, true), (500, 300, true), (500, 300, false) })
            {
                Engine.SetPointer(new Vector3(x, y, 0f), down);
                Host.Frames(1);
            }
            Engine.Scroll(2f);
            Host.Frames(2);
        }
        finally
        {
            TallenorSignals.DragGestureSignal.RemoveListener(onDrag);
            TallenorSignals.SwipeGestureSignal.RemoveListener(onSwipe);
            TallenorSignals.PinchGestureSignal.RemoveListener(onPinch);
            TallenorSignals.DownEventSignal.RemoveListener(onDown);
            TallenorSignals.UpEventSignal.RemoveListener(onUp);
        }

        Assert.Equal(new[] { "down True", "drag Started 10", "drag Updated 20", "drag Ended 0", "up",
            "down False", "drag Started 0", "drag Ended 0", "swipe Up", "up",
            "pinch Started 0", "pinch Updated 2", "pinch Ended 0" }, events);
    }

    [Fact]
    public void TextsComeFromTheTableOrAreTheKey()
    {
        Assert.Equal("Hi! How are you?", ContactMsgTextType.Text_001.MsgTextLanguage());
        Assert.Equal("Unlocks at 5th place", string.Format(GameLocalization.Get("txt_contact_unlock"), CCTool.RankSuffix(5)));
        Assert.Equal("txt_not_in_the_table", GameLocalization.Get("txt_not_in_the_table"));
    }
}
