using System;
using System.IO.Ports;
using System.Diagnostics;
using System.Collections.Generic;

namespace J3Main.BaseClasses.KIS.KISDevice
{
    public sealed class KisSerialClient : IDisposable
    {
        private readonly SerialPort _sp;

        public KisSerialClient(string portName, int baudRate)
        {
            // Reads time out every 500 ms so the wait loops can keep checking their own total
            // deadline.
            _sp = new SerialPort(portName, baudRate)
            {
                Parity = Parity.None,
                DataBits = 8,
                StopBits = StopBits.One,
                Handshake = Handshake.None,
                ReadTimeout = 500,   // byte 단위라 짧게
                WriteTimeout = 5000
            };
            _sp.Open();
            _sp.DiscardInBuffer();
            _sp.DiscardOutBuffer();
        }

        /// <summary>
        /// 메뉴/거래 송신 후,
        /// 단말로부터 한 프레임(STX~ETX + LRC)을 끝까지 받는다.
        /// </summary>
        public byte[] SendAndReceiveFrame(byte[] payload, bool sendAckAfterReceive, int totalWaitMs)
        {
            // D10: 송신 프레임도 ETX + LRC 포함
            var frame = KisFrame.BuildFrame(payload);

            // Leftover bytes from an earlier exchange are dropped so a stale STX is not taken as
            // this reply.
            _sp.DiscardInBuffer(); // 송신 전에 이전 찌꺼기 제거
            _sp.Write(frame, 0, frame.Length);

            // 1) STX 찾기
            if (WaitByte(KisFrame.STX, totalWaitMs) < 0)
                throw new TimeoutException("STX 수신 타임아웃 (단말 응답 없음)");

            // 2) 프레임 끝까지 읽기 (ETX까지)
            //    BODY는 LRC에서 사용하므로 ETX까지 저장해둔다.
            var bodyList = new System.Collections.Generic.List<byte>(256);
            var sw = System.Diagnostics.Stopwatch.StartNew();

            while (true)
            {
                if (sw.ElapsedMilliseconds > totalWaitMs)
                    throw new TimeoutException("ETX 수신 타임아웃");

                int b = ReadByteNoThrow();
                if (b < 0) continue;

                bodyList.Add((byte)b);

                // The byte after ETX is the LRC, so the loop stops here.
                if ((byte)b == KisFrame.ETX)
                    break; // ✅ ETX 까지 도착
            }

            // 3) LRC 1 byte
            int t = WaitAnyByte(totalWaitMs);
            if (t < 0) throw new TimeoutException("LRC 수신 타임아웃");
            byte recvLrc = (byte)t;

            // ✅ 4) LRC 검증: LRC는 ETX까지 포함한 데이터로 계산
            var bodyAll = bodyList.ToArray(); // 마지막이 ETX
            var calc = KisFrame.CalcLrc(bodyAll);
            // The LRC covers the same span as on send, the data plus ETX with STX excluded.
            if (recvLrc != calc)
                throw new InvalidOperationException($"LRC mismatch (recv={recvLrc:X2}, calc={calc:X2})");

            // 5) ACK 전송 (필요할 때만)
            if (sendAckAfterReceive)
            {
                // The ACK is sent only after the LRC checks out; a mismatch throws before this
                // point.
                _sp.Write(new byte[] { 0x05 }, 0, 1); // ACK
            }

            // ✅ 6) 반환값: 기존 호출부와 호환되도록 ETX까지 반환(=지금까지 쌓은 bodyList)
            return bodyList.ToArray();
        }

        // ---------------- 내부 유틸 ----------------

        private int WaitByte(byte expected, int totalWaitMs)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds <= totalWaitMs)
            {
                int b = ReadByteNoThrow();
                if (b < 0) continue;
                if ((byte)b == expected) return b;
            }
            return -1;
        }

        private int WaitAnyByte(int totalWaitMs)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds <= totalWaitMs)
            {
                int b = ReadByteNoThrow();
                if (b >= 0) return b;
            }
            return -1;
        }

        private int ReadByteNoThrow()
        {
            try
            {
                // SerialPort.ReadByte()는 바이트 1개 읽기
                return _sp.ReadByte();
            }
            catch (TimeoutException)
            {
                // OS/드라이버 특성상 짧은 타임아웃이 섞여도 “정상 루프”로 처리
                // 프로젝트에서 byte 단위 타임아웃은 -1로 처리하는 경우가 많음
                return -1;
            }
        }

        public void Dispose()
        {
            // Closing is best-effort; Dispose still runs even if Close throws.
            try { if (_sp.IsOpen) _sp.Close(); } catch { }
            _sp.Dispose();
        }
    }
}
