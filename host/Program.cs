// The console host. Boots the stand-in engine, loads StartScene, then reads typed commands, one a line, from stdin
// until end of input, `quit` or Application.Quit. After each command it runs frames until nothing is pending
// (posted work, in-flight async void methods, coroutines, a scene load, deferred destroys), at most Host.MaxFrames
// frames and Host.MaxMillis ms. A coroutine that waits for seconds (WaitForSeconds: a screen shown for a while, an
// animation) is not waited for: `wait N` moves time on. stdout holds only what the host shows (and OpenURL lines);
// the game's logs go to stderr.
//
// Commands (a path is the object names from the scene root joined by '/', e.g. Canvas/PaneSystem/BtnSave; siblings of the
// same name are told apart as name#k, k from 0, as `show` writes them; the root name may be left out when the rest names
// one object only; "..." quotes an argument that holds spaces; a line starting with # is a comment):
//   show                       scene name, then each active Text (non-empty), InputField, Dropdown (selected option text)
//                              and Toggle (on/off), one a line: "path: value" (line breaks written as \n)
//   call Type.Method args...   what a button press does: the method (any access; overload by argument count) on the first
//                              active component of that type (class name, namespace optional); arguments are converted
//                              to int, float, bool, string, enums (name or number). An IEnumerator result is started
//                              as a coroutine on that component.
//   click path                 the Button at path: onClick.Invoke() (error if inactive or not interactable)
//   click path K..             (not a Button) mouse button down and up on its pointer handlers while holding the keys
//                              or input-manager buttons K.. (e.g. `click path lCtrl`: a Ctrl+click)
//   set path value             InputField: text = value (fires onValueChanged), then onEndEdit;
//                              Dropdown: pick an entry by option text or index; Toggle: isOn = true/false;
//                              Text: text = value (an input's display text that the code reads directly)
//   key KeyCode [KeyCode...]   press these keys together for one frame (e.g. `key LeftControl S`); a name that is not
//                              a KeyCode is an input-manager button (Input.GetButton), e.g. `key lCtrl Fire1`
//   drag fromPath toPath       OnPointerDown on from (as click), then with the "Fire1" button held: OnBeginDrag/OnDrag
//                              on the drag handlers of from (or its nearest parent that has one), RaycastAll answers `to`
//                              and its ancestors, OnDrop on the first IDropHandler on `to` or up its parents, OnEndDrag,
//                              then OnPointerUp on from
//   wait N                     run N frames (1/60 s each)
//   quit                       end
// Errors (unknown path, type, method, command; exceptions thrown by the game) are printed as lines starting "error:".
using System;
using System.Text;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Console.Out.Write(Host.Start());
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Out.Write(Host.Run(line));
            Console.Out.Flush();
        }
        return 0;
    }
}
