/*
 * Provides pooled, disposable reader and writer views over a shared DataHolder's binary streams.
 * New takes an instance from a shared SimplePool, binds it to the holder and rewinds the matching
 * stream to position 0, so reading starts at the beginning and writing overwrites from the start.
 * Read and Write dispatch per type through BitMsger's generic reader and writer. Dispose or Delete
 * returns the instance to the pool.
 */
using SolriTra;
using Common;

namespace PelroTo {
    public class DataReader : System.IDisposable {
        private DataReader() { }

        static DataReader() {
            // Pool hooks: an instance is unbound on allocation and on release, and fresh ones come
            // from the private constructor.
            SimplePool<DataReader>.CtorFunc = (d) => { d._Ctor(); };
            SimplePool<DataReader>.DtorFunc = (d) => { d._Dtor(); };
            SimplePool<DataReader>.CreateInstance = () => { return new DataReader(); };
        }

        DataHolder m_data;

        public T Read<T>() {
            return Common.BitMsger.Reader<T>.invoke(m_data.m_reader);
        }

        public void Dispose() {
            // Only a bound reader goes back to the pool, so a second Dispose finds m_data null and
            // does nothing.
            if (m_data != null) {
                var reader = this;
                Delete(ref reader);
                m_data = null;
            }
        }

        internal void _Ctor() {
            m_data = null;
        }

        internal void _Dtor() {
            m_data = null;
        }

        public static DataReader New(DataHolder data) {
            var reader = SimplePool<DataReader>.sharedInstance.Allocate();
            reader.m_data = data;
            data.m_reader.BaseStream.Position = 0;

            return reader;
        }

        public static void Delete(ref DataReader d) {
            if (d != null) {
                SimplePool<DataReader>.sharedInstance.Free(ref d);
            }
        }

        /// <summary>
        /// Only logs, but calling it forces the static constructor, and so the pool hook
        /// registration, to have run first.
        /// </summary>
        internal static void Touch() {
            LogFile.Instance.Log("DataReader.Touch");
        }
    }


    public class DataWriter : System.IDisposable {
        private DataWriter() { }

        static DataWriter() {
            SimplePool<DataWriter>.CtorFunc = (d) => { d._Ctor(); };
            SimplePool<DataWriter>.DtorFunc = (d) => { d._Dtor(); };
            SimplePool<DataWriter>.CreateInstance = () => { return new DataWriter(); };
        }

        DataHolder m_data;

        /// <summary>
        /// Returns the writer itself so writes can be chained, e.g. w.Write(a).Write(b).
        /// </summary>
        public DataWriter Write<T>(T value) {
            Common.BitMsger.Writer<T>.invoke(m_data.m_writer, value);
            return this;
        }

        public DataWriter Write<T>(ref T value) {
            Common.BitMsger.Writer<T>.invoke(m_data.m_writer, value);
            return this;
        }

        public void Dispose() {
            if (m_data != null) {
                var writer = this;
                Delete(ref writer);
                m_data = null;
            }
        }

        internal void _Ctor() {
            m_data = null;
        }

        internal void _Dtor() {
            m_data = null;
        }

        public static DataWriter New(DataHolder data) {
            var writer = SimplePool<DataWriter>.sharedInstance.Allocate();
            writer.m_data = data;
            data.m_writer.BaseStream.Position = 0;

            return writer;
        }

        public static void Delete(ref DataWriter d) {
            if (d != null) {
                SimplePool<DataWriter>.sharedInstance.Free(ref d);
            }
        }

        internal static void Touch() {
            LogFile.Instance.Log("DataWriter.Touch");
        }
    }

}
