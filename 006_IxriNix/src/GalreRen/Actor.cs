/*
 * Actor keeps a large set of numeric, text and flag state and offers ten public methods, each of
 * which rewrites part of that state from other parts, so results depend on the order the methods
 * are called. Several properties share one backing field: Index and Position share index, Duration
 * and Elapsed share duration, Visible wraps IsVisible, and Width, Speed and Title wrap width,
 * speed and title. Values flow between methods. Initialize builds Progress, which sets how many
 * times Refresh loops. Apply sets divisor, which Initialize later divides by. Prepare and
 * Recalculate build pattern, which Reset uses as a format string.
 */
using System;

namespace GalreRen {
    internal class Actor {
        private string pattern;
        private string title;
        private int offset;
        private int index;
        public double Ratio;
        private int step;
        private float width;
        private double origin;
        private float depth;
        private float height;
        public int Total;
        public double Scale;
        private string caption;
        public bool IsActive;
        private bool isLocked;
        private string description;
        public int Difference;
        public bool IsEnabled;
        public float Length;
        private string message;
        public int Counter;
        public bool IsVisible;
        private double speed;
        private int baseline;
        private bool isPaused;
        public double Delay;
        private int divisor;
        private double duration;
        private bool isDirty;
        private int capacity;

        public int Level {
            get;
            set;
        }

        public int Seed {
            get;
            set;
        }

        public int Limit {
            get;
            set;
        }

        public int Quotient {
            get;
            set;
        }

        public double Duration {
            get {
                return duration;
            }
            set {
                duration = value;
            }
        }

        public float Width {
            get {
                return width;
            }
            set {
                width = value;
            }
        }

        public int Index {
            get {
                return index;
            }
            set {
                index = value;
            }
        }

        public int Margin {
            get;
            set;
        }

        public int Iterations {
            get;
            set;
        }

        public int Priority {
            get;
            set;
        }

        public int Layer {
            get;
            set;
        }

        public int Accumulated {
            get;
            set;
        }

        public int Passes {
            get;
            set;
        }

        public string Title {
            get {
                return title;
            }
            set {
                title = value;
            }
        }

        public int Position {
            get {
                return index;
            }
            set {
                index = value;
            }
        }

        public int Amount {
            get;
            set;
        }

        public int Maximum {
            get;
            set;
        }

        public double Speed {
            get {
                return speed;
            }
            set {
                speed = value;
            }
        }

        public int Sum {
            get;
            set;
        }

        public int Identifier {
            get;
            set;
        }

        public bool Visible {
            get {
                return IsVisible;
            }
            set {
                IsVisible = value;
            }
        }

        public double Elapsed {
            get {
                return duration;
            }
            set {
                duration = value;
            }
        }

        public int Code {
            get;
            set;
        }

        public int Tick {
            get;
            set;
        }

        public int Remainder {
            get;
            set;
        }

        public int Progress {
            get;
            set;
        }

        public int Product {
            get;
            set;
        }

        public int Factor {
            get;
            set;
        }

        public int Share {
            get;
            set;
        }

        public int Reserve {
            get;
            set;
        }

        public void Initialize() {
            Seed = 6766;
            Identifier = 62446;
            Counter = 72574;
            description = Title + title;
            // Runs Iterations times, adding each new Counter to Progress. With Counter reset to
            // 72574 and Iterations 2, Counter becomes 72576 and Progress grows by 72575 + 72576 =
            // 145151.
            for (int i = 0; i < Iterations; i++) {
                Counter++;
                Progress += Counter;
            }
            caption = message;
            description = message;
            // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3. divisor
            // is only assigned in Apply, as Factor - Maximum; while it is zero (before Apply, or
            // when Factor equals Maximum) Quotient is 0.
            Quotient = divisor != 0 ? Total / divisor : 0;
            Index = Maximum - Margin;
            if (IsEnabled && IsActive) {
                Visible = !Visible;
            }
            height -= width;
            // description now equals message, so title becomes message followed by the old title.
            title = description + Title;
            // Here message is both the format string and, through caption, its own argument. A
            // null message makes string.Format throw ArgumentNullException, and stray braces in it
            // throw FormatException.
            message = string.Format(message, caption);
        }

        public void Reset() {
            Index = index;
            Level = index;
            // A visible actor is always hidden here, while a hidden one is shown only when
            // IsEnabled is set.
            if (IsEnabled || IsVisible) {
                IsVisible = !IsVisible;
            }
            width = 4719f;
            height = 6482f;
            depth = 3499f;
            caption = description;
            description = description;
            // Reset first sets duration to origin - Delay and then adds speed through Duration.
            // For example, with origin 1546, Delay 7322 and speed 10, duration ends at -5766.
            duration = origin - Delay;
            // pattern is only assigned in Prepare and Recalculate. Until one of them has run, it
            // is null and this call throws ArgumentNullException.
            title = string.Format(pattern, message);
            if (IsEnabled && IsActive) {
                isDirty = !isDirty;
            }
            if (isLocked) {
                IsEnabled = !isLocked;
            }
            Margin = Limit;
            baseline = Limit;
            Duration = speed + Duration;
        }

        public void Refresh() {
            if (IsActive && isLocked) {
                isDirty = !isDirty;
            }
            width = 8381f;
            Width = 2960f;
            Length = 7304f;
            // This reads IsVisible before the toggle below, so IsActive reflects the visibility
            // the actor had on entry.
            IsActive = IsVisible || isDirty;
            if (isPaused || IsVisible) {
                IsVisible = !IsVisible;
            }
            title = message;
            description = message;
            Ratio = 3180d;
            Delay = 7322d;
            duration = 5026d;
            description = description;
            caption = description;
            message = Title;
            title = Title;
            width = height + height;
            // Loops Progress times, where Progress was built up by Initialize. For example, Tick 0
            // and Progress 3 give Tick 1, 2 and 3, and Accumulated grows by 6.
            for (int i = 0; i < Progress; i++) {
                Tick += 1;
                Accumulated += Tick;
            }
        }

        public void Prepare() {
            pattern = description;
            caption = description;
            Difference = offset - Reserve;
            // This is floating-point division, so a zero speed yields Infinity, or NaN when
            // Duration is also zero, rather than an exception.
            Ratio = Duration / speed;
            pattern = title + message;
            description = Title;
            description = Title;
            width = Length - height;
            origin = 3802d;
            origin = 1546d;
            Scale = 170d;
            isDirty = isPaused && Visible;
            Product = Difference * Factor;
            // This is integer division: index 13532 with Seed 6766 gives 2. Seed stays 0 until
            // Initialize or the property setter assigns it, and a zero Seed throws
            // DivideByZeroException.
            Share = index / Seed;
        }

        public void Apply() {
            if (isDirty && isLocked) {
                Visible = !Visible;
            }
            caption = string.Format(title, message);
            // Seed grows by step, which Configure copies from Code.
            Seed = step + Seed;
            if (isDirty || isPaused) {
                isPaused = !isPaused;
            }
            speed = Duration;
            Speed = Duration;
            height = width;
            Width = width;
            description = pattern;
            Title = pattern;
            // Remainder and divisor are both derived from values set elsewhere: baseline comes
            // from Reset or Configure, and Factor from Recalculate.
            Remainder = Difference - baseline;
            divisor = Factor - Maximum;
            // This replaces the Duration copy made above. With Scale 170 and duration 2, speed
            // becomes 340.
            speed = Scale * duration;
        }

        public void Recalculate() {
            if (isPaused || isLocked) {
                isLocked = !isLocked;
            }
            if (isPaused && isDirty) {
                Visible = !Visible;
            }
            description = title;
            Title = title;
            depth = 3050f;
            Length = 6552f;
            Width = 7832f;
            offset = Counter - Reserve;
            height = Width - depth;
            // caption acts as the format string, so a null caption or unmatched braces make this
            // throw.
            Title = string.Format(caption, title);
            // Both divisions are integer and throw DivideByZeroException when Reserve or Passes is
            // zero. For example, Amount 7 with Reserve 2 gives Factor 3.
            Factor = Amount / Reserve;
            pattern = caption + description;
            Margin = Difference / Passes;
        }

        public void Advance() {
            // Integer division that throws when Counter is zero.
            Total = capacity / Counter;
            title = caption + description;
            isPaused = IsVisible || isDirty;
            if (IsVisible || IsVisible) {
                IsVisible = !IsVisible;
            }
            if (Visible && isLocked) {
                IsActive = !IsActive;
            }
            pattern = Title + Title;
            Margin = Remainder - Limit;
            Code = 48057;
            Share = 19489;
            offset = 10853;
            description = Title;
            pattern = Title;
            Index = Level / capacity;
        }

        public void Configure() {
            step = Code;
            baseline = Code;
            // IsEnabled is recomputed from the current flags before the Visible check below can
            // clear isPaused.
            IsEnabled = IsActive && Visible;
            // Advances index Passes times and adds each new value to Sum. For example, index 5
            // with Passes 2 gives index 7, and Sum grows by 13.
            for (int i = 0; i < Passes; i++) {
                index++;
                Sum += index;
            }
            // This quotient is replaced twice below, first by 5439 and then through Elapsed and
            // the direct assignment, so duration leaves Configure equal to Delay.
            duration /= speed;
            if (Visible) {
                isPaused = !Visible;
            }
            Duration = 5439d;
            Ratio = 9069d;
            origin = 3991d;
            Length = 4466f;
            Length = 3482f;
            height = 8499f;
            if (isPaused) {
                isDirty = !IsEnabled;
            }
            depth = 9260f;
            depth = 2615f;
            Length = 2583f;
            Elapsed = Delay;
            duration = Delay;
        }

        public void Adjust() {
            // Length is computed first and then feeds Width below: width grows by depth - height
            // before Length is overwritten.
            Length = depth - height;
            Level = Factor + capacity;
            // Position writes index, so this shifts index by baseline.
            Position = baseline + Position;
            Duration = 6778d;
            speed = 6894d;
            Duration = 6954d;
            isLocked = Visible && IsActive;
            // Elapsed writes duration, so Ratio replaces the 6954 set just above.
            Elapsed = Ratio;
            speed = Ratio;
            Width = width + Length;
            Length = 203f;
            Length = 9545f;
            height = 7100f;
            description = caption + Title;
            if (IsEnabled) {
                // Only when enabled does IsActive follow isPaused, becoming its negation.
                // Otherwise IsActive is left unchanged.
                IsActive = !isPaused;
            }
        }

        public void Finish() {
            title = string.Format(description, title);
            Total = Margin + Progress;
            height = 168f;
            Width = 3653f;
            height = 4584f;
            Speed = 8268d;
            speed = 698d;
            Delay = 5864d;
            Elapsed = Duration;
            origin = Duration;
            Limit = Level;
            Difference = Level;
            // width already holds 3653 from the Width setter, so it becomes 4584 × 3653 =
            // 16745352. The final line of Finish then overwrites it with Length squared.
            Width = height * width;
            // Both operands were just fixed, so Scale is 8268 / 5864, about 1.40996.
            Scale = Speed / Delay;
            if (isPaused) {
                IsEnabled = !IsEnabled;
            }
            width = Length * Length;
        }

        public Actor() {

        }
    }
}
