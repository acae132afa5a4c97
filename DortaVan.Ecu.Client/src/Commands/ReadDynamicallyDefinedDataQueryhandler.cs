/*
 * Reads each requested record identifier from the module in turn and collects the reply data by
 * identifier. Handle first waits until at least 15 ms have passed since the previous call on this
 * handler instance. It then builds all requests, sends them one by one and stops at the first
 * failed reply. Success means every identifier was read.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class ReadDynamicallyDefinedDataQueryHandler : IRequestHandler<ReadDynamicallyDefinedDataQuery, ReadDynamicallyDefinedDataResult>
    {
        private readonly IEcuRequestBuilder _ecuRequestBuilder;
        private Stopwatch _throttleTimer;

        public ReadDynamicallyDefinedDataQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<ReadDynamicallyDefinedDataResult> Handle(
            ReadDynamicallyDefinedDataQuery request,
            CancellationToken cancellationToken)
        {
            await ThrottleAsync();

            var dict = new ConcurrentDictionary<UDS_RecordIdentifier, byte[]>();

            // ToDictionary throws ArgumentException if Buffers holds the same identifier twice. An
            // empty Buffers sends nothing and succeeds, since 0 equals 0.
            var requests = request.Buffers.ToDictionary(
                x => x,
                x => _ecuRequestBuilder
                    .Create(request.EcuConnection.Context)
                    .ReadDataByIdentifier(x)
                    .Build());

            foreach (var rq in requests)
            {
                var ecuResponse = await request.EcuConnection.Send(rq.Value);

                if (!ecuResponse.Success)
                {
                    break;
                }

                dict[rq.Key] = ecuResponse.Data;
            }

            // For example, with three buffers where the second read fails, one entry remains, 1 is
            // not 3, and success is false.
            return new ReadDynamicallyDefinedDataResult(dict.Count == request.Buffers.Length, dict);
        }

        /// <summary>
        /// The stopwatch restarts on every call after any wait, so calls start at least 15 ms
        /// apart. The first call never waits, and waiting polls in 5 ms steps.
        /// </summary>
        private async Task ThrottleAsync()
        {
            if (_throttleTimer != null && _throttleTimer.ElapsedMilliseconds < 15)
            {
                while (_throttleTimer.ElapsedMilliseconds < 15)
                {
                    await Task.Delay(5);
                }
            }

            _throttleTimer = Stopwatch.StartNew();
        }
    }
}
