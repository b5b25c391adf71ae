namespace TELRIVIA.MLV5.Common.NumericKey.UI.View
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using TELRIVIA.MLV5.Common.NumericKey.UI.Controls;


    /// <summary>
    /// 숫자 키보드 뷰 확장 클래스
    /// </summary>
    public static class NumericKeyViewEx
    {
        /// <summary>
        /// 클릭된 숫자 키보드 버튼 컨트롤을 얻는다
        /// </summary>
        /// <param name="oKeyCollections">숫자 키보드 버튼 컬렉션</param>
        /// <param name="oTargetButton">클릭된 숫자 키보드 버튼 컨트롤</param>
        /// <returns>클릭된 숫자 키보드 버튼이 없으면 false, 있으면 true</returns>
        public static bool GetClickedNumericKeyButton(NumericKeyButton[] oKeyCollections, out NumericKeyButton oTargetButton)
        {
            // A null collection is treated as a misuse of the view rather than a bad argument, so
            // it throws instead of returning false.
            if (null == oKeyCollections)
            {
                throw new System.InvalidOperationException();
            }

            // Cleared before the search so callers can test the out value for null when no key is
            // under the mouse.
            oTargetButton = null;

            // The first key whose direct visual child is under the mouse wins; later keys are not
            // examined.
            foreach(NumericKeyButton oKey in oKeyCollections)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(oKey);

                for (int i = 0; i < childrenCount; i++)
                {
                    DependencyObject visual = VisualTreeHelper.GetChild(oKey, i);

                    IInputElement overElement = Mouse.DirectlyOver;

                    // Only direct children of the button are compared, so a hit on a deeper
                    // element inside the template is not matched here.
                    if (visual == Mouse.DirectlyOver)
                    {
                        oTargetButton = oKey;
                        return true;
                    }
                    else if (overElement is System.Windows.Controls.TextBlock
                        && (overElement as System.Windows.Controls.TextBlock).IsDescendantOf(oKey)
                        && (overElement as System.Windows.Controls.TextBlock).Text == (string)oKey.Content)
                    {
                        oTargetButton = oKey;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 숫자키 버튼의 IsPressed 프로퍼티를 설정한다
        /// </summary>
        /// <param name="oButton">설정할 숫자키 버튼</param>
        /// <param name="isPressed">설정값</param>
        public static void SetButtonIsPressed(NumericKeyButton oButton, bool isPressed)
        {
            if (null == oButton)
            {
                throw new System.ArgumentNullException(nameof(oButton));
            }

            // IsPressed has only a protected setter on Button, so it is set through reflection to
            // show the pressed look without a real mouse press.
            typeof(System.Windows.Controls.Button)
                .GetMethod("set_IsPressed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(oButton, new object[] { isPressed });
        }

        /// <summary>
        /// 엔터 숫자키를 누른 여부 확인 
        /// </summary>
        /// <param name="oKeyCollections">숫자키 컬렉션</param>
        /// <param name="oEnterKey">엔터키</param>
        /// <returns>누른 여부</returns>
        public static bool IsEnterKeyPressed(NumericKeyButton[] oKeyCollections, NumericKeyButton oEnterKey)
        {
            NumericKeyButton oClickedKey;
            // The return value is ignored; the out value is null when nothing was hit, which the
            // null checks below handle.
            NumericKeyViewEx.GetClickedNumericKeyButton(oKeyCollections, out oClickedKey);

            return (null != oEnterKey && null != oClickedKey) && oClickedKey == oEnterKey;
        }

        /// <summary>
        /// 입력한 숫자키 버튼 처리 
        /// </summary>
        /// <param name="oKeyCollections">숫자키 컬렉션</param>
        /// <param name="oKeyInputCommand">숫자키 입력 명령 (뷰모델)</param>
        /// <param name="oApplicationDispatcher">디스패쳐 (뷰모델)</param>
        public static void ProcessNumericKeyInputIfAny(NumericKeyButton[] oKeyCollections, System.Windows.Input.RoutedCommand oKeyInputCommand, Dispatcher oApplicationDispatcher)
        {
            NumericKeyButton oClickedNumericKey;
            NumericKeyViewEx.GetClickedNumericKeyButton(oKeyCollections, out oClickedNumericKey);

            // No key under the mouse is not an error; nothing is queued and the arguments are not
            // checked.
            if (null == oClickedNumericKey) return;

            if (null == oKeyInputCommand)
            {
                throw new System.ArgumentNullException(nameof(oKeyInputCommand));
            }

            if (null == oApplicationDispatcher)
            {
                throw new System.ArgumentNullException(nameof(oApplicationDispatcher));
            }

            // step 1: set the key to pressed style
            oApplicationDispatcher.BeginInvoke(new System.Action(() =>
            {
                SetButtonIsPressed(oClickedNumericKey, true);
            }));
            // step 2: process the input
            oApplicationDispatcher.BeginInvoke(new System.Action(() =>
            {
                // CommandParameter is what the view model parses, so each key's parameter must be
                // a digit or one of the function key names it accepts.
                oKeyInputCommand.Execute(oClickedNumericKey.CommandParameter, oClickedNumericKey);
            }));
            // step 3: set the key back to normal style
            oApplicationDispatcher.BeginInvoke(new System.Action(() =>
            {
                // Queued at Render priority and holds the UI thread for 50 ms so the pressed style
                // stays visible briefly before being reset.
                System.Threading.Thread.Sleep(50);
                SetButtonIsPressed(oClickedNumericKey, false);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// 숫자 키보드 팝업 기본 처리 (입력 처리)
        /// </summary>
        /// <param name="oKeyCollections">숫자 키보드 버튼 컬렉션</param>
        /// <param name="oEnterKey">엔터 키</param>
        /// <param name="oKeyInputCommand">숫자 키보드 입력 명령</param>
        /// <param name="oApplicationDispatcher">응용 프로그램 디스패쳐</param>
        /// <returns>엔터 키가 눌렸으면 false, 아니면 true</returns>
        public static bool OnNumericKeyEnterPressPopupBase(NumericKeyButton[] oKeyCollections, NumericKeyButton oEnterKey, System.Windows.Input.RoutedCommand oKeyInputCommand, Dispatcher oApplicationDispatcher)
        {
            bool shouldRuturnValue = true;

            try
            {
                // The result is the value to return from a popup input handler: false when the
                // Enter key was hit, true otherwise.
                bool enterKeyPressed = NumericKeyViewEx.IsEnterKeyPressed(oKeyCollections, oEnterKey);

                shouldRuturnValue = !enterKeyPressed;

                if (enterKeyPressed)
                {
                    // Only the Enter key is forwarded here; other keys are left to the caller.
                    NumericKeyViewEx.ProcessNumericKeyInputIfAny(oKeyCollections, oKeyInputCommand, oApplicationDispatcher);
                }
            }
            catch (System.Exception)
            {
                // Any failure, including the InvalidOperationException for a null collection,
                // falls back to true as if Enter had not been pressed.
                shouldRuturnValue = true;
            }

            return shouldRuturnValue;
        }
    }
}
